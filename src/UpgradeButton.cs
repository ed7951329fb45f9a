/*
 * Pulses the animator while the button can be pressed, checked every physics step. For the boost
 * button, it also enables the button only when a rewarded video can be watched and at most one
 * boost has been taken.
 */
using JalsaZo.Ads;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour
{
    private Animator myAnimator;
    private Button myButton;

    public bool BonusMultButton;

    private void Start()
    {
        myAnimator = GetComponent<Animator>();
        myButton = GetComponent<Button>();
    }

    private void FixedUpdate()
    {
        if (BonusMultButton)
        {
            myButton.interactable = xAds.RewardedVideoStatus.CanWatch && Interface.Instance.countBoosts.Value <= 1;
        }
        if(myButton.interactable)
        {
            myAnimator.SetTrigger("Puls");
        }
        else
        {
            myAnimator.ResetTrigger("Puls");
        }
    }
}
