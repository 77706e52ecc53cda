/// <summary>
/// Lists four purchase outcomes numbered 0 to 3, so Buy is the default value.
/// </summary>
public enum UpsightPurchaseResolution
{
	Buy,
	Cancel,
	Fraud,
	Refund
}
