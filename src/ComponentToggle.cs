/*
 * Keeps one toggle per GameObject name in a static registry, which ComponentSetup looks up by
 * component type name. Each toggle flips between armed and not armed, and removeImage is shown
 * while it is armed.
 */
using UnityEngine;
using SyviVio;
using System.Collections.Generic;

public class ComponentToggle : MonoBehaviour
{

	public static Dictionary<string , ComponentToggle> AllToggles;

	internal bool remove = false;
	public GameObject removeImage;

	void OnEnable ()
	{
		if (AllToggles == null) {
			AllToggles = new Dictionary<string, ComponentToggle> ();
		}
		// When two toggles share a name, the first one registered is kept.
		if (!AllToggles.ContainsKey (this.name)) {
			AllToggles.Add (this.name, this);
		}
	}

	public static void ResetToggles ()
	{
		foreach (var toggle in AllToggles) {

			toggle.Value.remove = false;
			if (toggle.Value.removeImage) {
				toggle.Value.removeImage.SetActive (false);
			}
		}

		AllToggles.Clear ();
	}

	/// <summary>
	/// Returns the new state. A press while armed first removes the avatar component named like
	/// this object.
	/// </summary>
	public bool Toggle ()
	{
		if (remove) {
			AvatarCurrentModel.Instance.RemoveAvatarComponent (this.name);
		}

		remove = !remove;
		removeImage.SetActive (remove);

		return remove;
	}


}
