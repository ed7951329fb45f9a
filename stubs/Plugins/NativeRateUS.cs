// Stand-in for the native rate-us popup plugin: the dialog is printed, and the player's answer
// comes from the host command `rate RATED|REMIND|DECLINED`, which invokes AndroidRateUsPopUp.OnRateUs.
using UnityEngine;

public class NativeRateUS
{
    private string title;
    private string message;
    private string appLink;

    public NativeRateUS(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void SetAppLink(string link)
    {
        appLink = link;
    }

    public void InitRateUS()
    {
        Debug.Log("[RateUs] " + title + " - " + message + " (" + appLink + ")");
        Debug.Log("[RateUs] answer with: rate RATED|REMIND|DECLINED");
    }
}

public static class AndroidRateUsPopUp
{
    /// <summary>
    /// Invoked with the player's answer.
    /// </summary>
    public static UnityEngine.Events.UnityAction<RateUsMessageState> OnRateUs;
}
