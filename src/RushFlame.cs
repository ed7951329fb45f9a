/*
 * Keeps a flame sprite on top of a target each frame and removes the flame once the target is gone
 * or MapController.Instance.InRush turns false.
 */
using UnityEngine;

public class RushFlame : MonoBehaviour
{
    #region PrivateVarables
    private Transform myTraget;

    private Transform myTransform;
    #endregion

    #region MainCallbacks
    private void Update()
    {
        if (!myTraget || !MapController.Instance.InRush)
        {
            Destroy(gameObject);
            return;
        }
        myTransform.position = myTraget.position;
    }
    #endregion


    #region PublicMethods
    /// <summary>
    /// Call once after spawning. It copies the target's sorting layer and order onto the flame's
    /// renderer so both draw at the same depth, and it caches the transforms that Update needs.
    /// </summary>
    public void Set(Transform Target)
    {
        SpriteRenderer TargetRenderer = Target.GetComponent<SpriteRenderer>();
        SpriteRenderer FlameRenderer = GetComponentInChildren<SpriteRenderer>();

        FlameRenderer.sortingLayerName = TargetRenderer.sortingLayerName;
        FlameRenderer.sortingOrder = TargetRenderer.sortingOrder;

        myTransform = transform;
        myTraget = Target;
    }
    #endregion
}
