/*
 * Every frame, refits the main camera's width to the Value setting.
 */
#region Using Block
using JalsaZo.Adaptation;
using UnityEngine;
#endregion

public class CameraController : MonoBehaviour
{
    public float Value;

    private void Update()
    {
        xCamera.AdaptWidth(Camera.main, Value);
    }
}
