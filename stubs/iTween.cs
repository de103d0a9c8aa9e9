// Small working replacement of the iTween tweening library: each tween is a behaviour on its target, run by
// the stand-in engine's frame loop; it reads its start value when its delay ends.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private string type;
	private Hashtable args;
	private float begin;
	private bool running;
	private bool isLocal;
	private Vector3 from;
	private Vector3 to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
	/// <summary>
	/// Tweens only a float from and to, and sends onupdate to the target's own scripts. iTween
	/// itself can tween other value types and can send onupdate to another object through
	/// onupdatetarget.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);
	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, "shake", args);

	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.components.OfType<iTween>().Where(t => t.type == type).ToList())
		{
			Destroy(tween);
		}
	}

	private static void Launch(GameObject target, string type, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.begin = Time.time + Get(args, "delay", 0f);
	}

	private static T Get<T>(Hashtable args, string key, T fallback) => args.ContainsKey(key) ? (T)args[key] : fallback;

	private void Update()
	{
		if (Time.time < begin)
		{
			return;
		}
		if (!running)
		{
			running = true;
			isLocal = type != "move" || Get(args, "isLocal", false);
			from = type == "value" ? new Vector3(Get(args, "from", 0f), 0, 0) : type == "scale" ? transform.localScale : isLocal ? transform.localPosition : transform.position;
			to = type == "value" ? new Vector3(Get(args, "to", 0f), 0, 0) : type == "shake" ? from : (Vector3)args[type == "move" ? "position" : "scale"];
		}
		float t = (Time.time - begin) / Get(args, "time", 1f);
		if (Get(args, "loopType", "") == "pingPong")
		{
			t %= 2;
			Apply(t > 1 ? 2 - t : t);
		}
		else if (t < 1)
		{
			Apply(t);
		}
		else
		{
			Apply(1);
			Destroy(this);
		}
	}

	private void Apply(float t)
	{
		Vector3 value = from + (to - from) * Ease(t);
		switch (type)
		{
			case "move":
				if (isLocal)
				{
					transform.localPosition = value;
				}
				else
				{
					transform.position = value;
				}
				break;
			case "scale":
				transform.localScale = value;
				break;
			case "value":
				gameObject.SendMessage((string)args["onupdate"], value.x);
				break;
			case "shake":
				// Random offsets within x and y that shrink to nothing, so it ends where it began.
				Vector3 offset = new Vector3(Get(args, "x", 0f) * Random.Range(-1f, 1f), Get(args, "y", 0f) * Random.Range(-1f, 1f), 0);
				transform.localPosition = from + offset * (1 - t);
				break;
		}
	}

	private float Ease(float t)
	{
		switch (Get(args, "easeType", ""))
		{
			case "linear":
				return t;
			case "easeOutBack":
				t -= 1;
				return t * t * (2.70158f * t + 1.70158f) + 1;
			case "easeOutBounce":
				if (t < 1 / 2.75f)
				{
					return 7.5625f * t * t;
				}
				float[] steps = { 1.5f, 0.75f, 2.25f, 0.9375f, 2.625f, 0.984375f };
				int i = t < 2 / 2.75f ? 0 : t < 2.5f / 2.75f ? 2 : 4;
				t -= steps[i] / 2.75f;
				return 7.5625f * t * t + steps[i + 1];
			default:
				return t >= 1 ? 1 : 1 - (float)System.Math.Pow(2, -10 * t);
		}
	}
}
