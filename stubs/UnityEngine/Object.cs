// Stand-in for the Unity engine's objects, components and behaviours: plain C#, run by PlayerLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object equals null and tests false.
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool la = a, lb = b;
			return la && lb ? ReferenceEquals(a, b) : la == lb;
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			PlayerLoop.pending.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			// The stand-in has one scene and never loads another.
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return PlayerLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
		}

		// An active copy of a GameObject and its components; given a component, returns the copy's.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Component component = original as Component;
			GameObject source = component ? component.gameObject : (GameObject)original;
			// Copies come out active and only the object's own components are copied in this stub,
			// unlike Unity, which keeps the original's active state and copies its child objects
			// too.
			GameObject copy = (GameObject)source.MemberwiseClone();
			copy.name = source.name + "(Clone)";
			copy.activeSelf = true;
			copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
			foreach(Component c in copy.components) c.gameObject = copy;
			copy.transform = (Transform)copy.components[0];
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			PlayerLoop.objects.Add(copy);
			foreach(MonoBehaviour b in copy.components.OfType<MonoBehaviour>()) {
				b.awake = b.started = false;
				b.Wake();
			}
			return component ? copy.GetComponent(original.GetType()) : copy;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform { get; internal set; }
		public bool activeSelf { get; internal set; }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			// Only the flag changes in this stub, so scripts on an object activated later never
			// get Awake, unlike Unity, which wakes them on first activation.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach(RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if(GetComponent(r.type) == null) AddComponent(r.type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.name = name;
			c.gameObject = this;
			components.Add(c);
			if(c is MonoBehaviour) ((MonoBehaviour)c).Wake();
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		// Sends a message to every script on this object.
		internal void Send(string message, params object[] args) {
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(message, args);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public GUIText guiText {
			get { return GetComponent<GUIText>(); }
		}

		public NetworkView networkView {
			get { return GetComponent<NetworkView>(); }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		public static void print(object message) {
			Debug.Log(message);
		}

		internal void Wake() {
			if(awake || !gameObject.activeInHierarchy) return;
			awake = true;
			Call("Awake");
		}

		internal MethodInfo Method(string name) {
			return GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		// Runs the named method, public or not; one without parameters takes a message that has some.
		internal void Call(string message, params object[] args) {
			MethodInfo m = Method(message);
			if(m != null) m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Keeps the world position and rotation, as Unity does; the parent's scale is not applied.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform = value;
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public void Rotate(Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type requiredComponent) {
			type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		/// <summary>
		/// The bounds are dropped in this stub, unlike Unity, which keeps them in the attribute's
		/// min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) {
		}
	}
}
