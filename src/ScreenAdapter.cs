/*
 * Overrides this object's Transform, RectTransform offsets or anchored position, or Camera
 * settings with inspector values, but only when ScreenController reports a screen matching
 * MyDevice. Awake caches the components, registers this adapter with ScreenController, then
 * applies it once. Adapt is public, so it can be run again. MyType picks which settings group is
 * used, and the other groups are ignored.
 */
using UnityEngine;
using JalsaZo;

public class ScreenAdapter : MonoBehaviour
{
    public enum AdaptationDevice
    {
        iPhoneX,
        iPad
    }
    public enum AdaptationType
    {
        Transform,
        Rect,
        Camera,
        Anchored
    }

    [Header("NoAds Settings")]
    public bool UseNoAdsSettings;
    public float NoAdsHeight;

    [Header("Main Settings")]
    public AdaptationDevice MyDevice;
    public AdaptationType MyType;

    [Header("Transform Settings")]
    public Vector3 TransformPosition;
    public Quaternion TransformRotation;
    public Vector3 TransformSize;

    /// <summary>
    /// x and y become offsetMin (left, bottom), and z and w become offsetMax (right, top).
    /// </summary>
    [Tooltip("Left, Bottom, Right, Top")]
    [Header("Rect Settings")]
    public Vector4 RectValue;

    [Header("Camera Settings")]
    public float CameraFieldOfView;

    [Header("Anchored Settings")]
    public Vector2 AnchoredPosition;

    Transform myTransform;
    RectTransform myRect;
    Camera myCamera;

    void Awake ()
    {
        myTransform = transform;
        myRect = GetComponent<RectTransform> ();
        myCamera = GetComponent<Camera> ();

        ScreenController.AddAdapter (this);

        Adapt ();
    }

    public void Adapt ()
    {
        // If neither flag matches the chosen device, nothing changes; for example, MyDevice iPad
        // on an X screen leaves the object as placed.
        if ((ScreenController.ThisIsXScreen && MyDevice == AdaptationDevice.iPhoneX) ||
            (ScreenController.ThisIsIPad && MyDevice == AdaptationDevice.iPad))
        {
            switch (MyType)
            {
                case AdaptationType.Transform:
                    if (myTransform)
                    {
                        myTransform.localPosition = TransformPosition;
                        myTransform.localRotation = TransformRotation;
                        myTransform.localScale = TransformSize;
                    }
                    break;

                // The Rect and Anchored cases rely on a RectTransform being on this object.
                case AdaptationType.Rect:
                    myRect.offsetMin = new Vector2 (RectValue.x, RectValue.y);
                    myRect.offsetMax = new Vector2 (RectValue.z, RectValue.w);
                    break;

                // One value is written to both fieldOfView and orthographicSize, so it applies
                // whichever projection the camera uses.
                case AdaptationType.Camera:
                    myCamera.fieldOfView = CameraFieldOfView;
                    myCamera.orthographicSize = CameraFieldOfView;
                    break;

                case AdaptationType.Anchored:
                    myRect.anchoredPosition = AnchoredPosition;
                    break;
            }
        }
    }
}
