/*
 * Static helpers that overwrite a GameObject's local position, rotation and scale, either with
 * identity values or with values taken from another Transform.
 */
using UnityEngine;

public class OVRUtils {

	public static void SetLocalTransformIdentity(ref GameObject gameObject){
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
	}
	
	public static void SetLocalTransform(ref GameObject gameObject, ref Transform xfrm){
		gameObject.transform.localPosition = xfrm.position;
		gameObject.transform.localRotation = xfrm.rotation;
		gameObject.transform.localScale = xfrm.localScale;
	}

}
