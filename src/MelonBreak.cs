/*
 * When it appears, scatters one random piece at each point, detaching it, giving it this object's
 * layer and an explosive push, then fading it out.
 */
#region Using Block
using JalsaZo.Numbers;
using JalsaZo.Physics;
using JalsaZo.Transform;
using UnityEngine;
#endregion

public class MelonBreak : MonoBehaviour
{
    #region Main Variables
    [Header("Main Settings")]
    public Transform[] PartsPoints;
    public GameObject[] Parts;
    #endregion

    #region MonoBehaviour
    private void Start()
    {
        Launch();
    }

    private void Launch()
    {
        for (int i = 0; i < PartsPoints.Length; i++)
        {
            GameObject Part = Instantiate(xRandom.RandomItem(Parts), PartsPoints[i]);
            Modificators.Reset(Part.transform);
            // Spawned under its point to take that pose, then unparented so it moves on its own.
            Part.transform.SetParent(null);
            Part.layer = gameObject.layer;
            xRigidbody2D.AddExplosionForce(Part.GetComponent<Rigidbody2D>(), 5, transform.position, 10f);
            MapController.Instance.StartFading(Part.GetComponent<SpriteRenderer>());
        }
    }
    #endregion
}
