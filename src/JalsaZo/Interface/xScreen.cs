using UnityEngine;


namespace JalsaZo.Interface
{
    public static class xScreen
    {
        public enum OutOfScreenType { AxisX, AxisY }
        public enum ScreenSide { LeftOrTop, RightOrBottom }

        /// <summary>
        /// True once the target has passed the given edge of Camera.main's view by more than the
        /// margin (world units along the axis). With MarginByScale the margin is multiplied by the
        /// target's scale on that axis.
        /// </summary>
        public static bool OutOfScreen(GameObject Target, Vector2 Margin, OutOfScreenType Type, ScreenSide Side, bool MarginByScale = true)
        {
            bool farSide = Side == ScreenSide.RightOrBottom;
            Vector3 position = Target.transform.position;
            Vector3 scale = Target.transform.localScale;

            // The position is pulled back toward the screen by the margin before testing the edge.
            if (Type == OutOfScreenType.AxisX)
            {
                float margin = Margin.x * (MarginByScale ? scale.x : 1f);
                Vector3 view = Camera.main.WorldToViewportPoint(position + Vector3.right * (farSide ? -margin : margin));
                return farSide ? view.x > 1f : view.x < 0f;
            }
            else
            {
                float margin = Margin.y * (MarginByScale ? scale.y : 1f);
                Vector3 view = Camera.main.WorldToViewportPoint(position + Vector3.up * (farSide ? margin : -margin));
                return farSide ? view.y < 0f : view.y > 1f;
            }
        }
    }
}
