// Stand-in for Unity's Camera (UnityEngine): renders nothing; Camera.main finds the camera tagged MainCamera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first live, enabled camera whose GameObject is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Engine.Live<Camera>())
                    if (cam.tag == "MainCamera")
                        return cam;
                return null;
            }
        }
    }
}
