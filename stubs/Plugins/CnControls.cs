// Stand-in for the CnControls on-screen joystick package: CnInputManager's axis table and the
// SensitiveJoystick the battle screen reads. The typed input drives a joystick by
// `tap <object>:SensitiveJoystick.Drag x y` and `tap <object>:SensitiveJoystick.Release`.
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

        internal static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }

    public class SensitiveJoystick : MonoBehaviour
    {
        public float MovementRange = 50f;
        public bool onDrag;
        // True for the frame after the player lets go of the joystick (a skill joystick casts then).
        public bool skillActive;

        // The player holds the stick pushed to (x, y), each in -1..1.
        public void Drag(float x, float y)
        {
            if (!enabled) return;
            onDrag = true;
            CnInputManager.SetAxis("Horizontal", Mathf.Clamp(x, -1f, 1f));
            CnInputManager.SetAxis("Vertical", Mathf.Clamp(y, -1f, 1f));
        }

        // The player lets go of the stick.
        public void Release()
        {
            if (!enabled) return;
            onDrag = false;
            skillActive = true;
            CnInputManager.SetAxis("Horizontal", 0f);
            CnInputManager.SetAxis("Vertical", 0f);
        }

        void LateUpdate() { skillActive = false; }

        void OnDisable() { skillActive = false; }
    }
}
