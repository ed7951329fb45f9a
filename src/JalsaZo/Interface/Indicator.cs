/*
 * Places a UI icon that tracks a world object. While the target is visible the icon sits over it;
 * otherwise the icon is pinned inside the container's edges and turned toward the target. The
 * IndicatorCore constructor creates the icon's Image under the container. Each UpdateIndicator
 * call projects the target through Camera.main, clamps the result, and swaps between the on-screen
 * and off-screen sprites. IIndicator lets an object carry its IndicatorCore.
 */
using UnityEngine;
using UnityEngine.UI;


namespace JalsaZo.Interface
{
    public class Indicator
    {
        public Indicator() 
        {
        }

        public class IndicatorCore
        {
            public RectTransform MyRectTransform;
            public Image MyImage;
            private GameObject myTarget;

            private float edgeBuffer = 75;
            private Sprite iconOnScreen;
            private Sprite iconOffScreen;
            private bool iOutOfScreen;
            private bool lookAtTarget = true;
            private Vector2 iconSize = new Vector2(0.7f, 0.7f);
            private Vector2 screenOffsetsY;
            private Vector2 screenOffsetsX;

            public IndicatorCore(GameObject MyTarget, Sprite OnScreen, Sprite OffScreen, RectTransform Container)
            {
                myTarget = MyTarget;
                iconOnScreen = OnScreen;
                iconOffScreen = OffScreen;
                screenOffsetsY = new Vector2(Container.offsetMin.x, Container.offsetMin.y);
                screenOffsetsX = new Vector2(Container.offsetMax.x, Container.offsetMax.y);

                InstainateTargetIcon(Container.gameObject);
            }

            public void ColorByDistance(Vector3 ToPoint, float Sensitivity, Gradient Color)
            {
                // Samples the gradient at 1 - distance * Sensitivity. With Sensitivity 0.1, a
                // target 3 units away samples 0.7 and one 10 units away samples 0.
                UpdateColor(Color.Evaluate(1.0f - Vector3.Distance(myTarget.transform.position, ToPoint) * Sensitivity));
            }

            public void UpdateColor(Color NewColor)
            {
                MyImage.color = NewColor;
            }

            public IndicatorCore UpdateIndicator()
            {
                var Position = myTarget.transform.position;
                Position = Camera.main.WorldToViewportPoint(Position);
                if (Position.x > 1 || Position.y > 1 || Position.x < 0 || Position.y < 0)
                    iOutOfScreen = true;
                else
                    iOutOfScreen = false;

                // A negative z means the target is behind the camera, where the projection comes
                // out mirrored. The mirror and the scaling push the point onto an edge on the
                // correct side. For example, (0.7, 0.4, -5) becomes (0.3, 0.6, 0) and then (0.5,
                // 1, 0), which is the top edge.
                if (Position.z < 0)
                {
                    Position.x = 1 - Position.x;
                    Position.y = 1 - Position.y;
                    Position.z = 0;
                    Position = Vector3Maxamize(Position);
                }

                Position = Camera.main.ViewportToScreenPoint(Position);
                // The low edges use offsetMin and the high edges offsetMax, each with the 75 px
                // buffer. With zero offsets on a 1080 px wide screen, x stays within 75..1005.
                var MinX = screenOffsetsY.x + edgeBuffer;
                var MinY = screenOffsetsY.y + edgeBuffer;
                Position.x = Mathf.Clamp(Position.x, MinX, Screen.width + screenOffsetsX.x - edgeBuffer);
                Position.y = Mathf.Clamp(Position.y, MinY, Screen.height + screenOffsetsX.y - edgeBuffer);

                MyRectTransform.transform.position = Position;
                if (iOutOfScreen)
                {
                    MyImage.sprite = iconOffScreen;
                    if (lookAtTarget)
                    {
                        var relative = Camera.main.transform.InverseTransformPoint(myTarget.transform.position);
                        // With this formula, a target to the camera's left gives 0°, one above
                        // gives -90°, and one to the right gives -180°.
                        var Angle = -Mathf.Atan2(relative.x, relative.y) * Mathf.Rad2Deg - 90;
                        MyRectTransform.transform.eulerAngles = new Vector3(0, 0, Angle);
                    }
                }
                else
                {
                    // Resets the rotation left over from off-screen mode so the on-screen icon is
                    // upright.
                    MyRectTransform.transform.eulerAngles = new Vector3(0, 0, 0);
                    MyImage.sprite = iconOnScreen;
                }

                return this;
            }

            private void InstainateTargetIcon(GameObject MyRoot)
            {
                // The icon is named after its target so it can be found in the hierarchy. Its 0.7
                // scale is set after parenting.
                MyRectTransform = new GameObject().AddComponent<RectTransform>();
                MyRectTransform.transform.SetParent(MyRoot.transform);
                MyRectTransform.localScale = iconSize;
                MyRectTransform.name = "Indicator [" + myTarget.name + "]";
                MyImage = MyRectTransform.gameObject.AddComponent<Image>();

                MyImage.sprite = iconOnScreen;
            }

            /// <summary>
            /// Divides by the largest positive component, counted from 0, so that component becomes
            /// 1.
            /// </summary>
            private Vector3 Vector3Maxamize(Vector3 vector)
            {
                var Scaler = vector;
                float Max = 0.0f;
                Max = (vector.x > Max) ? vector.x : Max;
                Max = (vector.y > Max) ? vector.y : Max;
                Max = (vector.z > Max) ? vector.z : Max;
                return Scaler / Max;
            }
        }

        public interface IIndicator
        {
            Indicator.IndicatorCore MyIndicator { get; set; }
        }
    }
}
