/*
 * Turns a label into a fixed-size "SOON" caption once the target level's line is bought, checking
 * at start and again after each line purchase.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class SoonLevel : MonoBehaviour
{
    [Header("Main Settings")]
    public Level TargetLevel;
    public TextMeshProUGUI Label;
    private void Start()
    {
        GameController.Instance.OnLineBuyed += DrawLabel;
        DrawLabel();
    }

    public void DrawLabel()
    {
        if (TargetLevel.lineBuyed.Value)
        {
            Label.enableAutoSizing = false;
            Label.fontSize = 28;
            Label.text = "SOON";
        }
    }
}
