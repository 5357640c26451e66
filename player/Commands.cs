using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The player's command interpreter: one command a line, the answer (or null) returned as text.
public static class Commands
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static string Build() => Guard(Scene.Build);

	public static string Run(string line)
	{
		// Quoted runs stay one word without their quotes: call "A B/C" X.Y gives three words.
		string[] a = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		// A blank line, or one starting with #, gives no answer.
		if (a.Length == 0 || a[0].StartsWith("#")) return null;
		string answer = null;
		// Any exception, a missing word included, becomes an error line, and it wins over the
		// answer.
		string error = Guard(() =>
		{
			switch (a[0])
			{
				case "call": answer = Call(a); break;
				case "wait": Engine.Run(F(a[1])); break;
				// The key name is matched ignoring case, and one 1/30 s step follows the press.
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Engine.Step(1 / 30f); break;
				case "pointer": Engine.Pointer = new Vector3(F(a[1]), F(a[2]), 0); break;
				case "touches": Engine.Touches = int.Parse(a[1]); break;
				case "net": Engine.Online = a[1] == "on" ? true : a[1] == "off" ? false : throw new ArgumentException("net on|off"); break;
				case "mouse": answer = Mouse(a[1], Find(a[2])); break;
				case "show": answer = Show(a.Length > 1 ? new[] { Find(a[1]) } : Engine.Roots.ToArray()); break;
				default: answer = "error: unknown command " + a[0]; break;
			}
		});
		return error ?? answer;
	}

	static string Guard(Action act)
	{
		try { act(); return null; }
		catch (Exception e)
		{
			// An exception of the game's own code says where it was thrown.
			string at = "";
			// Invoke wraps what the method threw, so the inner exception and its first stack frame
			// are reported.
			if (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
				at = " (" + e.StackTrace?.Split('\n')[0].Trim() + ")";
			}
			return "error: " + e.GetType().Name + ": " + e.Message + at;
		}
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same under any system locale.
	/// </summary>
	static float F(string s) => float.Parse(s, Inv);

	// "Canvas/SettingsScreen(Clone)": a root by name, then children by name, active or not.
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		// The first root of that name wins, and destroyed roots are passed over.
		GameObject go = Engine.Roots.FirstOrDefault(r => r != null && r.name == parts[0]);
		foreach (string p in parts.Skip(1))
			if (go != null) go = Children(go).FirstOrDefault(c => c.name == p);
		if (go == null) throw new ArgumentException("no object " + path);
		return go;
	}

	static IEnumerable<GameObject> Children(GameObject go)
	{
		foreach (Transform t in go.transform) yield return t.gameObject;
	}

	static string Call(string[] a)
	{
		GameObject go = Find(a[1]);
		// The third word is Type.Method, where the type part is a simple class name.
		int dot = a[2].LastIndexOf('.');
		string type = a[2].Substring(0, dot), name = a[2].Substring(dot + 1);
		// Matches the component's class or any of its base classes by simple name; the first such
		// component wins.
		object target = type == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => c != null && Is(c.GetType(), type));
		if (target == null) throw new ArgumentException("no " + type + " on " + a[1]);
		string[] args = a.Skip(3).ToArray();
		// Takes the first method of that name whose parameter counts fit the number of arguments;
		// parameter types are not compared.
		MethodInfo m = target.GetType().GetMethods(All).FirstOrDefault(x => x.Name == name && args.Length <= x.GetParameters().Length
			&& args.Length >= x.GetParameters().Count(p => !p.IsOptional));
		if (m == null) throw new MissingMethodException(type + "." + name + " with " + args.Length + " argument(s)");
		// Omitted optional parameters take their declared defaults.
		object r = m.Invoke(m.IsStatic ? null : target, m.GetParameters().Select((p, i) => i < args.Length ? Arg(args[i], p.ParameterType) : p.DefaultValue).ToArray());
		return m.ReturnType == typeof(void) ? null : "=> " + (r == null ? "null" : Convert.ToString(r, Inv));
	}

	static bool Is(Type t, string name)
	{
		for (; t != null; t = t.BaseType) if (t.Name == name) return true;
		return false;
	}

	static object Arg(string s, Type t)
	{
		// The word null passes null for any parameter type, strings included.
		if (s == "null") return null;
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(GameObject)) return Find(s);
		if (typeof(Component).IsAssignableFrom(t)) return Find(s).GetComponent(t);
		return Convert.ChangeType(s, t, Inv);
	}

	// The collider messages: only an active object with an enabled collider is hit.
	static string Mouse(string kind, GameObject go)
	{
		if (kind != "down" && kind != "up" && kind != "enter") return "error: mouse down|up|enter PATH";
		Collider col = go.GetComponent<Collider>();
		for (Transform t = go.transform; t != null; t = t.parent)
			if (!t.gameObject.activeSelf) return "error: " + go.name + " is inactive";
		if (col == null || !col.enabled) return "error: no enabled collider on " + go.name;
		string msg = "OnMouse" + char.ToUpper(kind[0]) + kind.Substring(1);
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
			if (c.GetType().GetMethod(msg, All, null, Type.EmptyTypes, null) != null) Engine.Send(c, msg);
		return null;
	}

	static string Show(IEnumerable<GameObject> roots)
	{
		var sb = new StringBuilder();
		foreach (GameObject go in roots) Show(sb, go, 0);
		return sb.ToString().TrimEnd();
	}

	static void Show(StringBuilder sb, GameObject go, int depth)
	{
		if (go == null) return;
		sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " (off)");
		foreach (Component c in go.GetComponents<Component>())
		{
			// A missing script shows as a null component and is skipped.
			string d = c == null ? null : Describe(c);
			if (d != null) sb.Append(" | ").Append(d);
		}
		sb.AppendLine();
		foreach (GameObject child in Children(go)) Show(sb, child, depth + 1);
	}

	static string Off(Behaviour b) => b.enabled ? "" : " (disabled)";

	static string Describe(Component c)
	{
		switch (c)
		{
			case TextMeshProUGUI t: return "text \"" + t.text?.Replace("\n", "\\n") + "\"" + Off(t);
			case Text t: return "text \"" + t.text?.Replace("\n", "\\n") + "\"" + Off(t);
			case Image i: return "image " + (i.sprite == null ? "none" : i.sprite.name) + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("0.##", Inv) : "") + Off(i);
			case Button b: return "button" + (b.interactable ? "" : " not interactable");
			case Toggle t: return "toggle " + (t.isOn ? "on" : "off");
			case Animator an: return "animator " + (an.CurrentStateName ?? "none") + Off(an);
			case Animation an:
				List<AnimationState> states = an.Cast<AnimationState>().ToList();
				Func<AnimationState, string> at = s => s.name + " t=" + s.time.ToString("0.##", Inv);
				return "animation " + (an.isPlaying ? string.Join(", ", states.Where(s => an.IsPlaying(s.name)).Select(at))
					: "stopped" + string.Concat(states.Where(s => s.time > 0).Select(s => " " + at(s))));
			case Camera cam: return "camera " + cam.backgroundColor;
			case MeshFilter mf when mf.mesh.colors.Length > 0: return "colour " + mf.mesh.colors[0];
			case AudioSource s: return "audio " + (s.clip == null ? "none" : s.clip.name) + " volume " + s.volume.ToString("0.##", Inv) + (s.mute ? " muted" : "");
			// Only the game's own scripts are named; other engine behaviours not matched above
			// give nothing.
			case MonoBehaviour m when m.GetType().Assembly != typeof(MonoBehaviour).Assembly: return m.GetType().Name + Off(m);
		}
		return null;
	}
}
