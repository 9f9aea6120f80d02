/*
 * Keeps a GUIText on target plus offset as seen by the main camera or a chosen one, and hides it
 * when that point lies behind the camera.
 */
using UnityEngine;

[RequireComponent (typeof (GUIText))]
public class PlayerLabel : MonoBehaviour
{
	public Transform target;	
	public Camera cameraToUse;

	private Camera cam;
	private Transform thisTransform;
	private Transform camTransform;

	public Vector3 offset = Vector3.up; 
	
	public float clampBorderSize = 0.05f;
	public bool useMainCamera = true;
	
	void  Start ()
	{
		thisTransform = transform;
		if (useMainCamera)
			cam = Camera.main;
		else
			cam = cameraToUse;
		camTransform = cam.transform;
	}
	void  Update ()
	{
		// Viewport coordinates run from 0 to 1, which match GUIText's screen positioning; z is the
		// depth.
		thisTransform.position = cam.WorldToViewportPoint(target.position + offset);
		if(thisTransform.position.z < 0) {
			guiText.enabled = false;
		} else {
			guiText.enabled = true;
		}
	}
}
