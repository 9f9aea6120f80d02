// Stand-in for the Unity engine's text, rendering, camera, particle and sound components: they
// keep their state and draw or play nothing.
namespace UnityEngine {
	public enum TextAlignment { Left, Center }
	public enum TextAnchor { UpperLeft, MiddleCenter }
	public enum TextureFormat { ARGB32 }
	public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }

	public class Font : Object {
	}

	public class Material : Object {
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
		}

		public void SetPixel(int x, int y, Color color) {
		}

		public void Apply() {
		}
	}

	public class TextMesh : Component {
		public string text = string.Empty;
		public Font font;
		public int fontSize;
		public TextAlignment alignment;
		public TextAnchor anchor;
	}

	public class Renderer : Component {
		public Material material;

		// No mesh is built, so the bounds are a point at the object.
		public Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public static class GUI {
		public static Color color = Color.white;

		public static void DrawTexture(Rect position, Texture image) {
		}
	}

	public class GUIUtility {
		// The clipboard.
		internal static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public class Camera : Behaviour {
		// Set by the host, as the editor's MainCamera tag would.
		public static Camera main;
		public RenderingPath renderingPath;

		// z is the depth in front of the camera; x and y run 0 to 1 across a 60 degree view.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 v = position - transform.position;
			float depth = Vector3.Dot(v, transform.forward);
			float half = depth * 0.57735f;
			return new Vector3(0.5f + Vector3.Dot(v, transform.right) / (2 * half * Screen.width / Screen.height), 0.5f + Vector3.Dot(v, transform.up) / (2 * half), depth);
		}
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public Color startColor = Color.white;
	}

	// A source plays until stopped, and is heard only while enabled.
	public class AudioSource : Behaviour {
		public float volume = 1;
		bool playing;
		float startTime;

		public bool isPlaying {
			get { return playing && enabled && Time.time >= startTime; }
		}

		public void Play() {
			PlayDelayed(0);
		}

		public void PlayDelayed(float delay) {
			playing = true;
			startTime = Time.time + delay;
		}

		public void Stop() {
			playing = false;
		}
	}
}
