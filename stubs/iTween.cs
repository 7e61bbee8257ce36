// Stand-in for the iTween animation library: each tween is a component on its target that runs in
// scaled time (ValueTo, MoveBy in the target's own space, PunchScale, Stop, Hash). The ease types the game names are linear,
// easeOutQuad and easeOutElastic; any other runs linear. As in iTween, a MoveBy or PunchScale identical to one still
// running on the target is not started again.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Value, MoveBy, PunchScale }
	Kind kind;
	Hashtable args;
	Vector3 start;
	float elapsed;
	bool begun, done;

	public static Hashtable Hash(params object[] keysAndValues)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2) table[keysAndValues[i]] = keysAndValues[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Add(target, Kind.Value, args); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Add(target, Kind.MoveBy, Hash("amount", amount, "time", time)); }
	public static void PunchScale(GameObject target, Hashtable args) { Add(target, Kind.PunchScale, args); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { Add(target, Kind.PunchScale, Hash("amount", amount, "time", time)); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>().ToList()) { tween.done = true; Destroy(tween); }
	}

	static void Add(GameObject target, Kind kind, Hashtable args)
	{
		if (kind != Kind.Value && target.GetComponents<iTween>().Any(t => !t.done && t.kind == kind && t.args.Count == args.Count
			&& args.Keys.Cast<object>().All(k => t.args.ContainsKey(k) && Equals(t.args[k], args[k])))) return;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
	}

	float Number(string key, float otherwise) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise; }
	string Text(string key) { return args[key] as string; }

	float Ease(float t)
	{
		switch (Text("easetype"))
		{
			case "easeOutQuad": return -t * (t - 2);
			case "easeOutElastic":
				if (t <= 0 || t >= 1) return t;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
			default: return t;
		}
	}

	void Message(string key, object value = null)
	{
		if (Text(key) != null) gameObject.SendMessage(Text(key), value);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float delay = Number("delay", 0), time = Number("time", 1);
		if (elapsed < delay) return;
		if (!begun)
		{
			begun = true;
			start = kind == Kind.MoveBy ? transform.position : transform.localScale;
			Message("onstart");
		}
		float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
		if (kind == Kind.Value)
		{
			float from = Number("from", 0), to = Number("to", 0);
			Message("onupdate", from + (to - from) * Ease(t));
		}
		else if (kind == Kind.MoveBy)
			transform.position = start + transform.rotation * (Vector3)args["amount"] * Ease(t);
		else
			transform.localScale = start + (Vector3)args["amount"] * (Mathf.Sin(t * (float)Math.PI * 4) * (1 - t));
		if (t < 1) return;
		done = Text("looptype") != "loop";
		Message("oncomplete");
		if (!done) { elapsed = delay; begun = false; }
		else Destroy(this);
	}
}
