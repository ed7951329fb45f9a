using UnityEngine;


namespace JalsaZo.Transform
{
    public static class xTransform
    {
        /// <summary>
        /// Screen pixel position of the target plus Offset, seen by Camera.main.
        /// </summary>
        public static Vector2 ScreenPosition(this UnityEngine.Transform Target, Vector3 Offset = default)
        {
            return Camera.main.WorldToScreenPoint(Target.position + Offset);
        }
    }

    public static class Modificators
    {
        /// <summary>
        /// Puts the target at its parent's origin, unrotated, at scale one.
        /// </summary>
        public static void Reset(this UnityEngine.Transform Target)
        {
            Target.localPosition = Vector3.zero;
            Target.localRotation = Quaternion.identity;
            Target.localScale = Vector3.one;
        }
    }
}
