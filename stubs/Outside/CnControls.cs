// Stand-in for the on-screen controls library (CnControls): axes the host sets, read by name; the
// joystick component only releases its axes (the host moves them with CnInputManager.SetAxis).
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        // Host: sets an axis, as a stick or a fire button on screen would.
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }

    public class SimpleJoystick : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        // Lets go of the stick: both its axes back to 0.
        public void Release()
        {
            CnInputManager.SetAxis(HorizontalAxisName, 0f);
            CnInputManager.SetAxis(VerticalAxisName, 0f);
        }
    }
}
