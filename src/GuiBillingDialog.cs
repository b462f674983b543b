/*
 * Drives a billing dialog through a static instance that Init registers; until Init runs, every
 * static method returns without effect and IsActive reports false. Awake hides the buy, cancel and
 * redeem-code controls, and ShowTestButtons or ShowTestRedeemButtons reveal them. Button clicks
 * report their result directly to BillingSystem.s_instance.
 */
using UnityEngine;

[System.Serializable]
public class GuiBillingDialog : MonoBehaviour
{
    public GameObject buy_button;
    public GameObject cancel_button;
    public UIInput  redeem_code_ui_input;
    [System.NonSerialized]
    public static GuiBillingDialog s_instance;

    public virtual void Awake()
    {
        if (buy_button)
        {
            buy_button.SetActive(false);
        }
        if (cancel_button)
        {
            cancel_button.SetActive(false);
        }
        if (redeem_code_ui_input)
        {
            redeem_code_ui_input.gameObject.SetActive(false);
        }
    }

    public virtual void Init()
    {
        s_instance = this;
    }

    public static void ShowTestButtons()
    {
        if (s_instance == null)
        {
            return;
        }
        if (s_instance.buy_button)
        {
            s_instance.buy_button.SetActive(true);
        }
        if (s_instance.cancel_button)
        {
            s_instance.cancel_button.SetActive(true);
        }
    }

    public static void ShowTestRedeemButtons()
    {
        if (s_instance == null)
        {
            return;
        }

        // The redeem view also shows buy and cancel, because the buy click is what reads the
        // redeem input.
        ShowTestButtons();

        if (s_instance.redeem_code_ui_input)
        {
            s_instance.redeem_code_ui_input.gameObject.SetActive(true);
        }
    }

    public static void ShowDialog()
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance.gameObject.SetActive(true);
    }

    public static void HideDialog()
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance.gameObject.SetActive(false);
    }

    public static bool IsActive()
    {
        // Reads the object's own active flag.
        return (s_instance == null) ? (false) : (s_instance.gameObject.active);
    }

    public virtual void OnBuyClick()
    {
        // A visible redeem input chooses the redeem path: empty text sends the fixed code string
        // as an activation result, and otherwise the typed text goes as a redeem code. With the
        // input hidden, the same fixed string is sent as a billing result.
        if ( redeem_code_ui_input && redeem_code_ui_input.gameObject.active )
        {
            if (string.IsNullOrEmpty(redeem_code_ui_input.text)) 
            {
                BillingSystem.s_instance.OnActivationCodeResult("6378");
            }
            else
            {
                BillingSystem.s_instance.OnRedeemCodeResult(redeem_code_ui_input.text);
            }
        }
        else
        {
            BillingSystem.s_instance.OnBillingResult("6378");
        }
    }

    public virtual void OnCancelClick()
    {
        // Cancel reports "0" as the billing result.
        BillingSystem.s_instance.OnBillingResult("0");
    }

}
