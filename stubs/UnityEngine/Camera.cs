// Stand-in for the Unity engine: Camera and Screen. Nothing is drawn; the camera only maps between
// the screen and the world.
//
// The mapping: the camera looks straight down the world's -Y axis with an orthographic view,
// whatever its rotation. The screen is Screen.width x Screen.height pixels (1920 x 1080, (0,0) at
// the bottom left); its centre shows the point below the camera's position, screen right is world
// +X, screen up is world +Z, and one world unit is Screen.height / (2 * orthographicSize) pixels
// (orthographicSize 10 by default: 54 pixels a unit, so 35.6 x 20 units are in view).
//   WorldToScreenPoint(p) = (W/2 + (p.x - cam.x) * k, H/2 + (p.z - cam.z) * k, cam.y - p.y)
//   ScreenPointToRay(s)   = a ray from (cam.x + (s.x - W/2) / k, cam.y, cam.z + (s.y - H/2) / k)
//                           pointing down (0, -1, 0)
// Camera.main is the first enabled camera on an active GameObject, in hierarchy order.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Half the view's height in world units.
        public float orthographicSize { get; set; } = 10f;

        public TransparencySortMode transparencySortMode { get; set; }

        public static Camera main
        {
            get
            {
                foreach (var go in Scene.AllObjects(false))
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * (orthographicSize > 0f ? orthographicSize : 10f)); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 cam = transform.position;
            float k = PixelsPerUnit;
            var origin = new Vector3(cam.x + (pos.x - Screen.width / 2f) / k, cam.y, cam.z + (pos.y - Screen.height / 2f) / k);
            return new Ray(origin, new Vector3(0f, -1f, 0f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = PixelsPerUnit;
            return new Vector3(Screen.width / 2f + (position.x - cam.x) * k, Screen.height / 2f + (position.z - cam.z) * k, cam.y - position.y);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public enum TransparencySortMode
    {
        Default = 0,
        Perspective = 1,
        Orthographic = 2,
    }
}
