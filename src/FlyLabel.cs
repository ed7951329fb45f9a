/*
 * Shows an amount on MoneyLabel as "+$" followed by the text from xShrink.Shrink, and can destroy
 * its own GameObject on request.
 */
using UnityEngine;
using TMPro;
using JalsaZo.Numbers;

public class FlyLabel : MonoBehaviour
{
    #region Settings

    [Header("Main Settings")]
    public TextMeshProUGUI MoneyLabel;

    #endregion

    #region PublicMethods
    public void Launch(long Money)
    {
        MoneyLabel.text = "+$" + xShrink.Shrink(Money);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
    #endregion
}
