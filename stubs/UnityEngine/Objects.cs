// Stands in for Unity's UnityEngine object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (a ? (object)a : null) == (b ? (object)b : null);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Instantiate(original, Vector3.zero, Quaternion.identity);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Anything that is not a GameObject comes back as the same object in this stub, unlike
			// Unity, which returns a copy.
			if (!(original is GameObject src)) return original;
			// The clone gets only a Transform, Animation and Renderer and none of the source's
			// other components, unlike Unity, which copies every component.
			var go = new GameObject(src.name + "(Clone)");
			go.AddComponent<Animation>();
			go.AddComponent<Renderer>();
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}
		public static void Destroy(Object o) => Destroy(o, 0);
		public static void Destroy(Object o, float t) { if (o) Engine.DestroyLater(o, t); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			if (inScene) Engine.objects.Add(this);
			AddComponent<Transform>();
		}
		internal static GameObject Prefab(string name)
		{
			var go = new GameObject(name, false);
			go.AddComponent<Animation>();
			go.AddComponent<Renderer>();
			return go;
		}
		public Transform transform => (Transform)GetComponent(typeof(Transform));
		public Animation animation => (Animation)GetComponent(typeof(Animation));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Light light => (Light)GetComponent(typeof(Light));

		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.FindType(className));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

		public void SendMessage(string method) => SendMessage(method, null);
		public void SendMessage(string method, object value)
		{
			bool found = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) found |= Engine.Call(c, method, value);
			if (!found) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// Only leading slashes are dropped and the rest must equal one object's name exactly,
			// unlike Unity, which reads slashes as a path through the hierarchy.
			name = name.TrimStart('/');
			return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public Component GetComponent(string t) => gameObject.GetComponent(t);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Camera camera => (Camera)GetComponent(typeof(Camera));
		public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));
		public NetworkView networkView => (NetworkView)GetComponent(typeof(NetworkView));
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!destroyed) Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal int guiDepth;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time, -1);
		public void InvokeRepeating(string method, float time, float repeatRate) => Engine.AddInvoke(this, method, time, repeatRate);
		public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == method);
	}

	public class Transform : Component
	{
		public Vector3 position = Vector3.zero;
		public Quaternion rotation = Quaternion.identity;
		Transform _parent;
		/// <summary>
		/// Setting parent only stores the reference in this stub, unlike Unity, which also moves
		/// the object in the hierarchy.
		/// </summary>
		public Transform parent { get => _parent; set => _parent = value; }
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void Translate(Vector3 v) => position += rotation * v;
		public void Rotate(Vector3 e) => rotation = rotation * Quaternion.Euler(e.x, e.y, e.z);
		public void LookAt(Vector3 target) { if (target != position) rotation = Quaternion.LookRotation(target - position); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal double until;
		internal int lastFrame;
		internal bool done;
		internal bool Waiting => waitFor is Coroutine c ? !c.done : waitFor is WWW w && !w.isDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public class TrackedReference
	{
		internal bool exists = true;
		public static implicit operator bool(TrackedReference r) => !ReferenceEquals(r, null) && r.exists;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }
}
