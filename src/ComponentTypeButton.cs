/*
 * Highlights the pressed component type button. Every button registers itself by name in a static
 * registry, and Clicked sets each registered image to notSelected before giving itself the
 * selected sprite.
 */
using UnityEngine;
using SyviVio;
using System.Collections.Generic;
using UnityEngine.UI;

public class ComponentTypeButton : MonoBehaviour
{
	static Dictionary<string , ComponentTypeButton> AllButtonTypes;

	public Image image;
	public Sprite notSelected;
	public Sprite selected;

	void OnEnable ()
	{
		if (AllButtonTypes == null) {
			AllButtonTypes = new Dictionary<string, ComponentTypeButton> ();
		}
		if (!AllButtonTypes.ContainsKey (this.name)) {
			AllButtonTypes.Add (this.name, this);
		}
	}

	/// <summary>
	/// Restores every sprite and then empties the registry. Buttons are registered again only when
	/// re-enabled.
	/// </summary>
	public static void ResetTypes ()
	{
		foreach (var button in AllButtonTypes) {
			button.Value.image.sprite = button.Value.notSelected;
		}
		
		AllButtonTypes.Clear ();
	}

	public void Clicked ()
	{

		foreach (var button in AllButtonTypes) {
			button.Value.image.sprite = button.Value.notSelected;
		}
		
		image.sprite = selected;
	}


}
