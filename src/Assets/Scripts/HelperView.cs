/*
 * Shows a full-screen tutorial prompt only while enabled: Awake disables it, and forceHelp sets
 * the step and enables it (initHelp does so only when helpStep is behind). A tap disables it again
 * and hands the next waiting step to updateHelp, which runs the help coroutine of Globals and so
 * needs a Globals component on this object.
 */
using UnityEngine;

public class HelperView : MonoBehaviour {
	public int helpStep;
	public string model;
	// steps at which the screens wait for the player; a tapped prompt moves on to the next one
	private int[] waitSteps = new int[]{5, 12, 15, 16, 17, 23, 26, 27, 28, 31, 36, 38, 40, 42, 46, 47, 50};

	public virtual void Awake() {
		enabled = false;
	}

	public virtual void initModel(string name) {
		model = name;
	}

	public virtual void setHelp(int step) {
		helpStep = step;
	}

	public virtual void updateHelp(int step) {
		helpStep = step;
		Globals globals = (Globals)gameObject.GetComponent(typeof(Globals));
		globals.StartCoroutine(new Globals.NewPlayerHelpGenerator(step, globals).GetEnumerator());
	}

	public virtual void initHelp(int step) {
		if (helpStep < step)
			forceHelp(step);
	}

	public virtual void forceHelp(int step) {
		helpStep = step;
		enabled = true;
	}

	public virtual void OnGUI() {
		GUI.depth = 0;
		if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), "新手引導 " + helpStep + "：點擊畫面繼續")) {
			enabled = false;
			int next = helpStep;
			// From step 13 the loop picks 15, from 12 it keeps 12, and past 50 next stays at
			// helpStep.
			foreach (int s in waitSteps)
				if (s >= helpStep) { next = s; break; }
			updateHelp(next);
		}
	}
}
