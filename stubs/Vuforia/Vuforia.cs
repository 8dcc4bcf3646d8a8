// Stand-in for the Vuforia AR plug-in: the abstract behaviours src/Vuforia derives from (plain components) and the camera device's focus setting.
using UnityEngine;

namespace Vuforia
{
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }

    public abstract class CylinderTargetAbstractBehaviour : MonoBehaviour { }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        static readonly CameraDevice instance = new CameraDevice();

        public static CameraDevice Instance { get { return instance; } }

        // The device's current focus mode (as set).
        public FocusMode focusMode { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            focusMode = mode;
            return true;
        }
    }
}
