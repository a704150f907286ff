// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform)
// and its scene: only what the scripts and the example call. Rotation is kept but not applied to positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; } = "";

		/// <summary>A destroyed object equals null, as the engine's own objects do.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Copies a prefab with its components and children into the scene, named name + "(Clone)".</summary>
		public static Object Instantiate(Object original) => ((GameObject)original).clone(null, original.name + "(Clone)");
		/// <summary>
		/// Destruction takes effect at once in this stub, whereas Unity destroys the object only
		/// after the current frame's updates.
		/// </summary>
		public static void Destroy(Object obj) { if (obj != null) obj.destroy(); }
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DontDestroyOnLoad(Object target) => (target is Component c ? c.gameObject : (GameObject)target).keep = true;
		public static T[] FindObjectsOfType<T>() where T : Component =>
			GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		internal virtual void destroy() => destroyed = true;
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = attach(new Transform());
			scene.Add(this);
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;
		public T AddComponent<T>() where T : Component, new() => attach(new T());
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Only an exact name matches here, whereas Unity's GameObject.Find also takes a
		/// slash-separated path.
		/// </summary>
		public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		/// <summary>Calls the named method on every MonoBehaviour of the object, with value when it takes one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool heard = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				heard |= b.call(methodName, value);
			if (!heard)
				Console.WriteLine("SendMessage " + methodName + " has no receiver: " + name);
		}

		T attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			(component as MonoBehaviour)?.call("Awake");
			return component;
		}

		internal GameObject clone(Transform parent, string cloneName)
		{
			GameObject copy = new GameObject(cloneName) { tag = tag, active = active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				// Every instance field, private or not, is copied by reference here. Unity's
				// Instantiate copies only serialized fields and points references inside the
				// copied hierarchy at the copies.
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				copy.attach(n);
			}
			foreach (Transform child in transform.children)
				child.gameObject.clone(copy.transform, child.gameObject.name);
			return copy;
		}

		internal IEnumerable<GameObject> tree() => transform.children.SelectMany(c => c.gameObject.tree()).Prepend(this);

		internal override void destroy()
		{
			foreach (GameObject g in tree().ToList())
			{
				g.components.ForEach(c => c.destroyed = true);
				g.destroyed = true;
				scene.Remove(g);
			}
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal override void destroy()
		{
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine up to its first yield; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			if (c.step())
				Engine.coroutines.Add(c);
			return c;
		}

		internal bool call(string method, object value = null)
		{
			MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(x => x.Name == method && x.GetParameters().Length <= 1)
				.OrderBy(x => x.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return m != null;
		}
	}

	public sealed class Coroutine
	{
		MonoBehaviour owner;
		IEnumerator routine;
		float resumeAt;
		int yieldFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>Resumes the routine when its wait is over; false once it has ended or its owner is gone.</summary>
		internal bool step()
		{
			if (owner == null)
				return false;
			if (Time.frameCount == yieldFrame || Time.time < resumeAt)
				return true;
			if (!routine.MoveNext())
				return false;
			yieldFrame = Time.frameCount;
			resumeAt = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles { get; set; }
		public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
		public int childCount => children.Count;

		/// <summary>Keeps the local position, scale and angles.</summary>
		public Transform parent
		{
			get => parentTransform;
			// Unity's parent setter keeps the world position instead and changes the local values.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				if (parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 offset = value - parent.position, scale = parent.lossyScale;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		/// <summary>
		/// Only a direct child's exact name matches here, whereas Unity's Transform.Find also
		/// follows slash-separated paths.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}
}
