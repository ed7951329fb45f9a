/*
 * Relays calls to the Level found from its parent upward, launching that level's current ball or
 * releasing its skittle set.
 */
using UnityEngine;

public class BallGeneratorHelper : MonoBehaviour
{
    [Header("Main Settings")]
    Level myLevel;

    private void Start()
    {
        myLevel = transform.parent.GetComponentInParent<Level>();
    }

    public void LaunchBall()
    {
        myLevel.MyBall.Launch(myLevel);
    }

    public void ExtractSkittles()
    {
        myLevel.Extract();
    }

}
