/// <summary>
/// Flies to its target, then destroys itself and sends its stored amount as an "AddToBank" signal.
/// </summary>
public class MoveToBank : MoveToTarget
{
  private CurrencyManager mCurrencyManager;
  private int mAmount;

  public void SetAmount(int i_amount)
  {
    this.mAmount = i_amount;
  }

  protected override void ReachTarget()
  {
    base.ReachTarget();
    Signal.Send<int>("AddToBank", this.mAmount);
  }
}
