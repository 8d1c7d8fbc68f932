// Part of the stand-in for the Unity engine: an orthographic camera over a fixed screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static Camera s_main;

        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera; the stand-in makes one when a scene has none.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                if (s_main == null)
                {
                    GameObject go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    go.transform.position = new Vector3(0f, 0f, -10f);
                    s_main = go.AddComponent<Camera>();
                    DontDestroyOnLoad(go);
                }
                return s_main;
            }
        }

        /// <summary>
        /// Unlike Unity, which applies the camera's full view and projection, this stub ignores the
        /// camera's rotation and viewport rect, and WorldToScreenPoint does the same.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (screen.x - Screen.width / 2f) * unit, c.y + (screen.y - Screen.height / 2f) * unit, c.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((world.x - c.x) / unit + Screen.width / 2f, (world.y - c.y) / unit + Screen.height / 2f, world.z - c.z);
        }
    }
}
