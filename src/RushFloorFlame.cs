/*
 * Destroys itself in the first physics step after MapController reports the rush is over.
 */
using UnityEngine;

public class RushFloorFlame : MonoBehaviour
{
    #region MainCallbacks
    private void Start()
    {

    }

    private void FixedUpdate()
    {
        if (!MapController.Instance.InRush)
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
