/*
 * A purchase dialog with a price text. Its OK and Cancel buttons play the UI click sound and send
 * "PurchasePressed" or "CancelPressed" for other code to handle. OnEnter and OnExit only show or
 * hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseBox : MessageBoxOkCancel 
{
    #region Serialized variables
    [SerializeField]
    ShadowedText mTextPrice;
    #endregion

    #region Classproperties
    public ShadowedText TextPrice { get { return mTextPrice; } }
    #endregion

    // Use this for initialization
    void Start () 
    {
        // Because these are added as runtime listeners in Start, the inherited UnAssignCallback
        // removes them as well.
        mButtonOK.onClick.AddListener(OnClickBuy);
        mButtonCancel.onClick.AddListener(OnClickCancel);
    }

    public void OnEnter()
    {
        gameObject.SetActive(true);
    }

    public void OnExit()
    {
        gameObject.SetActive(false);
    }

    void OnClickBuy()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        Signal.Send("PurchasePressed");
    }

    void OnClickCancel()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        Signal.Send("CancelPressed");
    }
}
