// Stand-in for the renderer's image effects: plain behaviours with the fields the game reads.
using UnityEngine;

public class Fisheye : MonoBehaviour {
	public float strengthX;
	public float strengthY;
}

public class Vignetting : MonoBehaviour {
	public float intensity;
	public float blur;
	public float chromaticAberration;
}

public class MotionBlur : MonoBehaviour {
}

public class DepthOfFieldScatter : MonoBehaviour {
}

public class SSAOEffect : MonoBehaviour {
}

public class Bloom : MonoBehaviour {
}

public class SunShafts : MonoBehaviour {
}
