// Stand-in of the Unity engine: rendering draws nothing; renderers keep their values, and the
// orthographic camera maps world, viewport and screen points.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 unless set internally, whereas Unity reports the size
        /// of the actual display.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public class Camera : Behaviour
    {
        static Camera main_;
        public float orthographicSize = 5, fieldOfView = 60;

        // The camera on the object tagged MainCamera.
        public static Camera main
        {
            get
            {
                if (!main_ || !main_.go.activeInHierarchy)
                {
                    main_ = null;
                    foreach (var camera in Player.Live<Camera>())
                        if (camera.CompareTag("MainCamera")) { main_ = camera; break; }
                }
                return main_;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            // Points are always mapped orthographically from the camera's position alone, ignoring
            // its rotation and fieldOfView. Unity projects through the full camera transform, and
            // in perspective when the camera isn't orthographic.
            return new Vector3((position.x - c.x) / (orthographicSize * aspect * 2) + 0.5f, (position.y - c.y) / (orthographicSize * 2) + 0.5f, position.z - c.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x / Screen.width - 0.5f) * orthographicSize * aspect * 2 + c.x, (position.y / Screen.height - 0.5f) * orthographicSize * 2 + c.y, c.z + position.z);
        }
    }

    // A blank placeholder: the game's art is not here.
    public class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;
    }

    public class SpriteMask : Renderer
    {
        public int frontSortingLayerID, backSortingLayerID;
    }

    public static class SortingLayer
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int NameToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }
}
