// Stand-in for the iTween animation script: Hash and MoveBy (keys x/y/z, time, delay; moves linearly in local space).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 amount;
	float time = 1f, delay, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static float Get(Hashtable args, string key, float defaultValue) { return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : defaultValue; }

	/// <summary>
	/// Keys such as easetype or oncomplete are ignored here, while iTween applies them.
	/// </summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.amount = new Vector3(Get(args, "x", 0), Get(args, "y", 0), Get(args, "z", 0));
		t.time = Get(args, "time", 1f);
		t.delay = Get(args, "delay", 0);
	}

	void Update()
	{
		if (delay > 0) { delay -= Time.deltaTime; return; }
		float before = time > 0 ? System.Math.Min(elapsed / time, 1f) : 0;
		elapsed += Time.deltaTime;
		float now = time > 0 ? System.Math.Min(elapsed / time, 1f) : 1f;
		transform.Translate(amount * (now - before));
		if (now >= 1f) Destroy(this);
	}
}
