using UnityEngine;
using System.Reflection;



public class ClipboardHelper : MonoBehaviour
{
	private static PropertyInfo m_systemCopyBufferProperty = null;
	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		// Looked up once and cached in a static field; later calls reuse it.
		if (m_systemCopyBufferProperty == null)
		{
			System.Type T = typeof(GUIUtility);
			// The property is static and non-public, so it needs these flags. If the lookup fails,
			// the first clipboard read or write throws.
			m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (m_systemCopyBufferProperty == null)
				throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}
		
		return m_systemCopyBufferProperty;
	}
	
	public static string clipBoard
	{
		get {
			// The property is static, so the target object passed is null.
			PropertyInfo P = GetSystemCopyBufferProperty();
			return (string)P.GetValue(null, null); // scary: we're getting the internal systemCopyBuffer via reflection :/
		}
		set {
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null, value, null);  // scary: we're setting the internal systemCopyBuffer via reflection :/
		}
	}
}
