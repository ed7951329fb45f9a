/*
 * Reads the first pointer. WorldPosition maps the mouse position through the main camera into
 * world space. HorizonalMoveSpeed returns the first touch's horizontal pixel delta, or 0 when
 * nothing touches the screen.
 */
using UnityEngine;


namespace JalsaZo.Input
{
    public static class xInput
    {
        public static class Finger
        {
            public static Vector3 WorldPosition
            {
                get
                {
                    return Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
                }
            }

            /// <summary>
            /// Horizonal move speed
            /// </summary>
            public static float HorizonalMoveSpeed()
            {
                if (UnityEngine.Input.touchCount > 0)
                    return UnityEngine.Input.GetTouch(0).deltaPosition.x;
                else
                    return 0f;
            }
        }

    }
}
