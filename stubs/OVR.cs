// Stand-in for the headset SDK: there is no headset on this machine.
using UnityEngine;

public class OVRCameraController : MonoBehaviour {
}

public class OVRCamera : MonoBehaviour {
}

public class OVRDevice {
	public static int SensorCount {
		get { return 0; }
	}
}

public class OVRMessenger {
	// No listeners are kept, so there is nothing to remove.
	public static void Cleanup() {
		Debug.Log("OVRMessenger cleanup");
	}
}
