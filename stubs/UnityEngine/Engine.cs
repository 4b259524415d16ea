// Stands in for Unity's UnityEngine player loop: scene, frames, messages, coroutines, invokes, clicks and the text console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Inv { public MonoBehaviour owner; public string method; public double at; public float rate; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static GuiFrame last = new GuiFrame();
		internal static double time, levelStart;
		internal static int frameCount, wwwCreated;
		internal static int? pendingLevel;
		public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static TextWriter Log = Environment.GetEnvironmentVariable("SWD_LOG") == "1" ? Console.Error : TextWriter.Null;
		public static TextWriter Output = Console.Out;
		public static bool QuitRequested;

		public static void Reset()
		{
			foreach (var go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
			time = levelStart = 0; frameCount = 0; pendingLevel = null; QuitRequested = false;
			GUI.typed.Clear(); GUI.setValues.Clear(); GUI.rec = last = new GuiFrame(); GUI.depth = 0;
			Input.down = Input.up = Input.held = Input.escapeUp = false;
		}

		internal static Type FindType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			throw new ArgumentException("AddComponent: no component type " + name);
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			if (!methods.TryGetValue((type, name), out var found))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())));
				methods[(type, name)] = found = list.ToArray();
			}
			return found.FirstOrDefault(m => m.GetParameters().Length == args) ?? found.FirstOrDefault();
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Log.WriteLine("EXCEPTION: " + e);
		}

		internal static bool Call(Component c, string method, object arg)
		{
			if (!(c is MonoBehaviour mb)) return false;
			var m = Find(c.GetType(), method, arg == null ? 0 : 1);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				var r = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (Exception e) { Report(e); }
			return true;
		}

		internal static void Added(Component c)
		{
			Call(c, "Awake", null);
			if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable", null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (routine == null) { co.done = true; return co; }
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); } catch (Exception e) { Report(e); more = false; }
			co.lastFrame = frameCount;
			if (!more || !co.owner) { co.done = true; coroutines.Remove(co); foreach (var p in coroutines.Where(c => c.waitFor == co).ToList()) Step(p); return; }
			co.waitFor = co.routine.Current;
			if (co.waitFor is WaitForSeconds w) co.until = time + w.seconds;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var co in coroutines.Where(c => c.owner == mb).ToList()) { co.done = true; coroutines.Remove(co); }
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float t, float rate) =>
			invokes.Add(new Inv { owner = mb, method = method, at = time + t, rate = rate });

		internal static void DestroyLater(Object o, float t)
		{
			// A positive delay waits for the first frame whose time reaches it; zero or less
			// destroys at once, mid-frame, whereas Unity defers every Destroy until after the
			// current Update loop.
			if (t > 0) doomed.Add(new KeyValuePair<Object, double>(o, time + t));
			else DestroyNow(o);
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				foreach (var child in objects.Where(x => x.transform != null && x.transform.parent == go.transform).ToList()) DestroyNow(child);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			if (o is MonoBehaviour mb)
			{
				if (mb.enabled) Call(mb, "OnDisable", null);
				mb.destroyed = true;
				Call(mb, "OnDestroy", null);
				StopCoroutines(mb);
				invokes.RemoveAll(i => i.owner == mb);
			}
			o.destroyed = true;
			if (o is Component comp && comp.gameObject != null) comp.gameObject.components.Remove(comp);
		}

		static IEnumerable<MonoBehaviour> Behaviours() =>
			objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<MonoBehaviour>().ToList();

		public static void Frame()
		{
			frameCount++;
			// Time runs at a fixed 30 frames per second here: frame 90 sets time to 3.0 whatever
			// the real clock says, while Unity follows real elapsed time.
			time = frameCount / 30.0;
			foreach (var d in doomed.Where(d => d.Value <= time + 1e-6).ToList()) { doomed.Remove(d); DestroyNow(d.Key); }
			foreach (var mb in Behaviours())
				if (!mb.destroyed && mb.enabled && !mb.started) { mb.started = true; Call(mb, "Start", null); }
			foreach (var mb in Behaviours())
				if (!mb.destroyed && mb.enabled && mb.started) Call(mb, "Update", null);
			foreach (var inv in invokes.ToArray())
			{
				if (inv.at > time + 1e-6 || !invokes.Contains(inv)) continue;
				if (inv.rate < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.rate, 1e-3);
				if (inv.owner) Call(inv.owner, inv.method, null);
			}
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner) { co.done = true; coroutines.Remove(co); continue; }
				if (co.lastFrame >= frameCount || co.Waiting || co.waitFor is WaitForSeconds && co.until > time + 1e-6) continue;
				Step(co);
			}
			GUI.rec = new GuiFrame();
			foreach (var mb in Behaviours().OrderBy(b => b.guiDepth))
				if (!mb.destroyed && mb.enabled && mb.started) { GUI.Begin(); GUI.depth = mb.guiDepth; Call(mb, "OnGUI", null); mb.guiDepth = GUI.depth; }
			last = GUI.rec;
			Input.down = Input.up = Input.escapeUp = false;
			if (pendingLevel is int level)
			{
				Reset();
				if (Scenes.TryGetValue(level, out var build)) build();
			}
		}

		// idle: 5 frames with no web request; with timers, also none with a coroutine waiting (tests use that to skip animations)
		public static int RunUntilIdle(int maxFrames = 3000, bool timers = true)
		{
			int quiet = 0, n = 0;
			while (n < maxFrames && quiet < 5 && !QuitRequested)
			{
				int before = wwwCreated;
				Frame();
				n++;
				bool busy = wwwCreated != before || timers && coroutines.Any(c => c.Waiting || c.waitFor is WaitForSeconds);
				quiet = busy ? 0 : quiet + 1;
			}
			return n;
		}

		public static void Wait(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds * 30); i < n && !QuitRequested; i++) Frame();
		}

		static Vector2 PointFor(int index)
		{
			var r = last.buttons[index].rect;
			var earlier = last.buttons.Take(index).Select(b => b.rect).ToList();
			var pts = new List<Vector2> { r.center };
			for (int i = 0; i < 9; i++) for (int j = 0; j < 9; j++) pts.Add(new Vector2(r.x + r.width * (j + 0.5f) / 9, r.y + r.height * (i + 0.5f) / 9));
			var screen = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
			return pts.Where(p => r.Contains(p) && !earlier.Any(e => e.Contains(p))).OrderBy(p => screen.Contains(p) ? 0 : 1).DefaultIfEmpty(r.center).First();
		}

		public static void ClickAt(Vector2 guiPoint)
		{
			Input.pos = new Vector3(guiPoint.x, UnityEngine.Screen.height - guiPoint.y, 0);
			Input.down = Input.held = true;
			Frame();
			Input.held = false;
			Input.up = true;
			Frame();
		}

		public static bool Click(int n)
		{
			if (n < 1 || n > last.buttons.Count) return false;
			ClickAt(PointFor(n - 1));
			return true;
		}

		public static bool Click(string name)
		{
			int i = last.buttons.FindIndex(b => b.text == name);
			if (i >= 0) return Click(i + 1);
			var img = last.images.LastOrDefault(b => b.text == name);
			if (img == null) return false;
			ClickAt(img.rect.center);
			return true;
		}

		public static void Type(int field, string text) => GUI.typed[field] = text;
		public static void Set(int slider, float value) => GUI.setValues[slider] = value;

		public static void Back()
		{
			Input.escapeUp = true;
			Frame();
		}

		public static bool Send(string method, string text)
		{
			bool found = false;
			foreach (var mb in Behaviours()) if (!mb.destroyed) found |= Call(mb, method, text);
			return found;
		}

		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (var item in last.items) sb.AppendLine(item.Show());
			if (global::WebMediator.IsVisible()) sb.AppendLine("web view: " + global::WebMediator.url);
			var names = last.images.Select(i => i.text).Where(t => !string.IsNullOrEmpty(t)).Distinct().Take(40).ToList();
			if (names.Count > 0) sb.AppendLine("images: " + string.Join(", ", names));
			return sb.ToString();
		}

		public static void RunConsole(TextReader input, TextWriter output)
		{
			Output = output;
			RunUntilIdle(3000, false);
			output.Write(Screen());
			string line;
			while (!QuitRequested && (line = input.ReadLine()) != null)
			{
				var p = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (p.Length == 0) continue;
				string arg = p.Length > 1 ? p[1].Trim() : "", err = null;
				var a = arg.Split(new[] { ' ' }, 2);
				int n; float f;
				switch (p[0])
				{
					case "click": if (!(int.TryParse(arg, out n) ? Click(n) : Click(arg))) err = "no such button: " + arg; break;
					case "type": if (int.TryParse(a[0], out n)) Type(n, a.Length > 1 ? a[1] : ""); else err = "usage: type <field> <text>"; break;
					case "set": if (a.Length > 1 && int.TryParse(a[0], out n) && float.TryParse(a[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) Set(n, f); else err = "usage: set <slider> <value>"; break;
					case "back": Back(); break;
					case "wait": if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) Wait(f); else err = "usage: wait <seconds>"; break;
					case "send": if (arg != "") { if (!Send(a[0], a.Length > 1 ? a[1] : "")) err = "no receiver for " + a[0]; } else err = "usage: send <method> <text>"; break;
					case "quit": QuitRequested = true; break;
					default: err = "unknown command: " + p[0] + " (click, type, set, back, wait, send, quit)"; break;
				}
				if (QuitRequested) break;
				if (err != null) { output.WriteLine(err); continue; }
				RunUntilIdle(3000, false);
				output.WriteLine("----");
				output.Write(Screen());
			}
			output.Flush();
		}
	}
}
