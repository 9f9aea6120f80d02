/*
 * Exposes the system clipboard as a static string by reaching GUIUtility's non-public static
 * systemCopyBuffer through reflection, with the PropertyInfo lookup cached for both getter and
 * setter.
 */
using UnityEngine;
using System.Reflection;



public class ClipboardHelper : MonoBehaviour
{
	private static PropertyInfo m_systemCopyBufferProperty = null;
	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		// Looked up only once; a failed lookup throws instead of caching null, so every later
		// access retries it.
		if (m_systemCopyBufferProperty == null)
		{
			m_systemCopyBufferProperty = typeof(GUIUtility).GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (m_systemCopyBufferProperty == null)
				throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}
		
		return m_systemCopyBufferProperty;
	}
	
	public static string clipBoard
	{
		get {
			return (string)GetSystemCopyBufferProperty().GetValue(null, null); // scary: we're getting the internal systemCopyBuffer via reflection :/
		}
		set {
			GetSystemCopyBufferProperty().SetValue(null, value, null);  // scary: we're setting the internal systemCopyBuffer via reflection :/
		}
	}
}
