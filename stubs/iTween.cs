// Stand-in for the iTween tween library: each tween is an iTween component on its target that eases
// the value over "time" (linear or easeOutCubic), calls onupdate / oncomplete on their targets by
// name, then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, easeOutCubic
	}

	Hashtable args;
	string kind;
	Vector3 from, to;
	float elapsed;

	public static Hashtable Hash (params object[] pairs)
	{
		var hash = new Hashtable ();
		for (int i = 0; i + 1 < pairs.Length; i += 2)
			hash[pairs[i]] = pairs[i + 1];
		return hash;
	}

	/// <summary>
	/// This stub reads only a Vector3 under "position"; iTween also takes a Transform there, or
	/// separate x, y and z keys.
	/// </summary>
	public static void MoveTo (GameObject target, Hashtable args) => Launch (target, "move", args, target.transform.position, (Vector3)args["position"]);

	public static void ScaleTo (GameObject target, Hashtable args)
	{
		var s = target.transform.localScale;
		Launch (target, "scale", args, s, new Vector3 (Get (args, "x", s.x), Get (args, "y", s.y), Get (args, "z", s.z)));
	}

	public static void RotateTo (GameObject target, Hashtable args)
	{
		var e = Local (args) ? target.transform.localEulerAngles : target.transform.eulerAngles;
		Launch (target, "rotate", args, e, new Vector3 (Get (args, "x", e.x), Get (args, "y", e.y), Get (args, "z", e.z)));
	}

	/// <summary>Shakes the scale by the amount, dying away, and settles back.</summary>
	public static void PunchScale (GameObject target, Vector3 amount, float time) => Launch (target, "punch", Hash ("time", time), target.transform.localScale, amount);

	static void Launch (GameObject target, string kind, Hashtable args, Vector3 from, Vector3 to)
	{
		var tween = target.AddComponent<iTween> ();
		tween.kind = kind;
		tween.args = args;
		tween.from = from;
		tween.to = to;
	}

	static float Get (Hashtable args, string key, float fallback) => args.ContainsKey (key) ? Convert.ToSingle (args[key]) : fallback;
	static bool Local (Hashtable args) => args["islocal"] is true;

	void Update ()
	{
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp (elapsed / Get (args, "time", 1), 0, 1);
		// Any easetype but easeOutCubic, including none, runs linear here, unlike iTween, whose
		// default ease is easeOutExpo.
		float eased = args["easetype"] is EaseType.easeOutCubic ? (t - 1) * (t - 1) * (t - 1) + 1 : t;
		var value = kind == "punch" ? from + to * (Mathf.Sin (t * 6 * (float)Math.PI) * (1 - t)) : Vector3.Lerp (from, to, eased);
		if (kind == "move")
			transform.position = value;
		else if (kind == "rotate" && Local (args))
			transform.localEulerAngles = value;
		else if (kind == "rotate")
			transform.eulerAngles = value;
		else
			transform.localScale = value;
		Notify ("onupdate");
		if (t >= 1) {
			Notify ("oncomplete");
			Destroy (this);
		}
	}

	void Notify (string key)
	{
		if (args.ContainsKey (key))
			((GameObject)(args[key + "target"] ?? gameObject)).SendMessage ((string)args[key], args[key + "params"]);
	}
}
