/*
 * Drives the avatar editor's item picker. Start shows or hides one button per component type
 * according to ComponentEnabler, and Init makes each button pressable or dimmed according to the
 * avatar's available components and its gender. Pressing a type button calls LoadTypeComponents,
 * which may go through an ownership check before LoadTypeComponentParts fills avatarComponents
 * with pooled ComponentButtons. Each of those buttons calls back into LoadColors, which fills
 * colors with pooled ColorButtons, and their clicks call back into ColorButtonClicked.
 * selectedComponentButton and selectedColorButton hold the current picks across these calls, and
 * each load ends by starting a default selection through FirstClick.
 */
using UnityEngine;
using System;
using SyviVio;
using UnityEngine.UI;

public class ComponentSetup : MonoBehaviour
{
	/// <summary>
	/// Container for the ColorButtons of the selected component; ClearColors returns them to the
	/// pool.
	/// </summary>
	public Transform colors;
	/// <summary>
	/// Container for the ComponentButtons of the selected type; ClearComponents returns them to the
	/// pool.
	/// </summary>
	public Transform avatarComponents;

	public GameObject malePanel;
	public GameObject femalePanel;
	/// <summary>
	/// Each GameObject's name must match an AvatarComponentType value exactly, because Start and
	/// Init pass btn.name to Enum.Parse, which throws on a mismatch.
	/// </summary>
	[SerializeField]
	GameObject[] componentButtons;

	/// <summary>
	/// Set by LoadColors and cleared by LoadTypeComponentParts. ColorButtonClicked writes prices
	/// into it, so it must be set before any color button is clicked.
	/// </summary>
	public ComponentButton selectedComponentButton;
	public ColorButton selectedColorButton;

	// Use this for initialization
	public void Start ()
	{
		// A button is shown only when ComponentEnabler enables its type. A name that parses to a
		// type with no case here leaves the button's active state unchanged.
		foreach (var btn in componentButtons) {
			switch ((AvatarComponentType)Enum.Parse (typeof(AvatarComponentType), btn.name)) {
			case AvatarComponentType.eyes:
				btn.SetActive (ComponentEnabler.Instance.eyes);
				break;
			case AvatarComponentType.hair:
				btn.SetActive (ComponentEnabler.Instance.hair);
				break;
			case AvatarComponentType.nose:
				btn.SetActive (ComponentEnabler.Instance.nose);
				break;
			case AvatarComponentType.mouth:
				btn.SetActive (ComponentEnabler.Instance.mouth);
				break;
			case AvatarComponentType.beard:
				btn.SetActive (ComponentEnabler.Instance.beard);
				break;
			case AvatarComponentType.eyebrows:
				btn.SetActive (ComponentEnabler.Instance.eyebrows);
				break;
			case AvatarComponentType.top:
				btn.SetActive (ComponentEnabler.Instance.top);
				break;
			case AvatarComponentType.bottom:
				btn.SetActive (ComponentEnabler.Instance.bottom);
				break;
			case AvatarComponentType.shoes:
				btn.SetActive (ComponentEnabler.Instance.shoes);
				break;
			case AvatarComponentType.glasses:
				btn.SetActive (ComponentEnabler.Instance.glasses);
				break;
			case AvatarComponentType.necklaces:
				btn.SetActive (ComponentEnabler.Instance.necklaces);
				break;
			case AvatarComponentType.dresses:
				btn.SetActive (ComponentEnabler.Instance.dresses);
				break;
			case AvatarComponentType.overtop:
				btn.SetActive (ComponentEnabler.Instance.overtop);
				break;
			case AvatarComponentType.hat:
				btn.SetActive (ComponentEnabler.Instance.hat);
				break;
			case AvatarComponentType.handbags:
				btn.SetActive (ComponentEnabler.Instance.handbags);
				break;
			}
		}
	}

	public void Init ()
	{
		// Both calls empty static registries. Toggles and type buttons come back into them only
		// when their OnEnable runs again.
		ComponentTypeButton.ResetTypes ();
		ComponentToggle.ResetToggles ();
		
		// Only one gender panel is active at a time, and any gender other than Male shows the
		// female panel.
		if (AvatarCreator.Instance.gender == AvatarCreator.Gender.Male) {

			malePanel.SetActive (true);
			femalePanel.SetActive (false);

		} else {

			malePanel.SetActive (false);
			femalePanel.SetActive (true);
			
		}

		Image img;
		Color color;
		bool available = false;

		foreach (var btn in componentButtons) {
			switch ((AvatarComponentType)Enum.Parse (typeof(AvatarComponentType), btn.name)) {
			case AvatarComponentType.eyes:
				available = AvatarCreator.Instance.availableComponents.eyes;
				break;
			case AvatarComponentType.hair:
				available = AvatarCreator.Instance.availableComponents.hair;
				break;
			case AvatarComponentType.nose:
				available = AvatarCreator.Instance.availableComponents.nose;
				break;
			case AvatarComponentType.mouth:
				available = AvatarCreator.Instance.availableComponents.mouth;
				break;
			case AvatarComponentType.beard:
				available = AvatarCreator.Instance.availableComponents.beard;
				break;
			case AvatarComponentType.eyebrows:
				available = AvatarCreator.Instance.availableComponents.eyebrows;
				break;
			case AvatarComponentType.top:
				available = AvatarCreator.Instance.availableComponents.top;
				break;
			case AvatarComponentType.bottom:
				available = AvatarCreator.Instance.availableComponents.bottom;
				break;
			case AvatarComponentType.shoes:
				available = AvatarCreator.Instance.availableComponents.shoes;
				break;
			case AvatarComponentType.glasses:
				available = AvatarCreator.Instance.availableComponents.glasses;
				break;
			case AvatarComponentType.necklaces:
				available = AvatarCreator.Instance.availableComponents.necklaces;
				break;
			case AvatarComponentType.dresses:
				available = AvatarCreator.Instance.availableComponents.dresses;
				break;
			case AvatarComponentType.overtop:
				available = AvatarCreator.Instance.availableComponents.overtop;
				break;
			case AvatarComponentType.hat:
				available = AvatarCreator.Instance.availableComponents.hat;
				break;
			case AvatarComponentType.handbags:
				available = AvatarCreator.Instance.availableComponents.handbags;
				break;
			}

			// Unavailable types stay visible but cannot be pressed.
			btn.GetComponent<Button> ().interactable = available;

			// Child 0 of each button must carry an Image. Only its alpha changes, so the tint
			// stays the same: alpha is 1 when the type is available and the fixed lower value
			// otherwise.
			img = btn.transform.GetChild (0).GetComponent<Image> ();
			color = img.color;
			color.a = available ? 1 : 0.54901963f;
			img.color = color;
		}

		
	}

	/// <summary>
	/// Handles a type button press, given the type's name. If a toggle is registered under that
	/// name, Toggle flips it and its return value decides what happens. True means the toggle was
	/// just armed, so loading goes ahead. False means this press removed the equipped component, so
	/// nothing is loaded. With no toggle, loading always happens.
	/// </summary>
	public void LoadTypeComponents (string typeName)
	{
		bool toggle = true;
		if (ComponentToggle.AllToggles.ContainsKey (typeName)) {
			toggle = ComponentToggle.AllToggles [typeName].Toggle ();
		}
		
		if (toggle) {
			if (selectedComponentButton) {
				// When the selected button's payment image shows its buySprite, loading is not
				// done here. Instead it is handed to AvatarCreator.CheckIfCurrentItemOwned, with
				// LoadTypeComponentParts as the callback.
				if (selectedComponentButton.paymentImage.sprite == selectedComponentButton.buySprite) {
					AvatarCreator.Instance.CheckIfCurrentItemOwned (typeName, LoadTypeComponentParts);
				} else {
					LoadTypeComponentParts (typeName);
				}
			}
			else {
				LoadTypeComponentParts (typeName);
			}
		}
	}

	/// <summary>
	/// Rebuilds the component list for one type. The name must parse as an AvatarComponentType, and
	/// that type needs a case below, so that comps is set before the loop.
	/// </summary>
	void LoadTypeComponentParts (string typeName)
	{
		// Cleared before the list is rebuilt. This way LoadColors treats the coming default
		// selection as a new pick, not as a repeat click on a button that has gone back to the
		// pool.
		selectedComponentButton = null;
		AvatarComponentType type = (AvatarComponentType)Enum.Parse (typeof(AvatarComponentType), typeName);
		ClearComponents ();

		BetterDictionary<string,AvatarCreator.SortedAvatarComponent> comps = null;

		switch (type) {
		case AvatarComponentType.eyes:
			comps = AvatarCreator.Instance.data.eyes;
			break;
		case AvatarComponentType.hair:
			comps = AvatarCreator.Instance.data.hair;
			break;
		case AvatarComponentType.nose:
			comps = AvatarCreator.Instance.data.nose;
			break;
		case AvatarComponentType.mouth:
			comps = AvatarCreator.Instance.data.mouth;
			break;
		case AvatarComponentType.beard:
			comps = AvatarCreator.Instance.data.beard;
			break;
		case AvatarComponentType.eyebrows:
			comps = AvatarCreator.Instance.data.eyebrows;
			break;
		case AvatarComponentType.top:
			comps = AvatarCreator.Instance.data.top;
			break;
		case AvatarComponentType.bottom:
			comps = AvatarCreator.Instance.data.bottom;
			break;
		case AvatarComponentType.shoes:
			comps = AvatarCreator.Instance.data.shoes;
			break;
		case AvatarComponentType.glasses:
			comps = AvatarCreator.Instance.data.glasses;
			break;
		case AvatarComponentType.necklaces:
			comps = AvatarCreator.Instance.data.necklaces;
			break;
		case AvatarComponentType.dresses:
			comps = AvatarCreator.Instance.data.dresses;
			break;
		case AvatarComponentType.overtop:
			comps = AvatarCreator.Instance.data.overtop;
			break;
		case AvatarComponentType.hat:
			comps = AvatarCreator.Instance.data.hat;
			break;
		case AvatarComponentType.handbags:
			comps = AvatarCreator.Instance.data.handbags;
			break;
		}

		string imageUrl, id;
		ComponentButton currentBtn = null;
		foreach (var comp in comps) {

			// The thumbnail URL is the model's base url with the entry's shopFileName appended as
			// is.
			imageUrl = AvatarCreator.Instance.avatarJson.model.url + comp.Value.shopFileName;
			id = comp.Key;

			ComponentButton btn = PoolManager.Instance.GetComponentButton ();
			btn.transform.SetParent (avatarComponents,false);
			// The coroutine runs on the pooled button itself, so it stops if a later
			// ClearComponents deactivates that button. LoadColors is the button's click callback.
			btn.StartCoroutine (btn.Init (type, id, imageUrl, LoadColors));

			string price = "0";
			bool owned = false;

			// The listed price is the price of the first color, so colors must hold at least one
			// entry. A missing prices map or an empty price both count as "0". Example: with
			// prices {red: "0", blue: "50"} and red first, the price is "0" and the item counts as
			// owned. With blue first, the price is "50" and the item is owned only if purchased
			// holds "blue".
			if (comp.Value.prices != null) {
				price = comp.Value.prices.ValueOf (comp.Value.colors [0].Key);
				price = string.IsNullOrEmpty (price) ? "0" : price;
			}

			if (price.Equals ("0")) {
				owned = true;
			} else {
				owned = comp.Value.purchased == null ? false : comp.Value.purchased.HasKey (comp.Value.colors [0].Key);
			}

			btn.SetButtonStats (price, owned);

			// The first button is the fallback default. Any later button whose id is already in
			// the avatar's current data replaces it, so the last such match wins.
			if(!currentBtn)
				currentBtn = btn;
			
			if(AvatarCurrentModel.Instance.avatarCurrentData.HasId(type,id)){
				currentBtn = btn;
			}
		}

		// comps must hold at least one entry, otherwise currentBtn is still null here. FirstClick
		// starts the default selection on a button whose callback is LoadColors.
		currentBtn.FirstClick ();

	}

	/// <summary>
	/// Click callback of every ComponentButton. A repeat click on the already selected button,
	/// while the current color is not owned, only shows the buy message and leaves both lists as
	/// they are. Any other click selects btn and rebuilds the color list for its id.
	/// </summary>
	public void LoadColors (ComponentButton btn)
	{
		
		
		
		if (selectedComponentButton == btn && !AvatarCreator.Instance.currentItemColorBtn.owned) {
			
			AvatarCreator.Instance.ShowBuyMessage ();

		}else {
			
			// The previous button is unselected before the field is replaced. Right after
			// LoadTypeComponentParts the field is null, so this step is skipped.
			if (selectedComponentButton) {
				selectedComponentButton.UnselectButton ();
			}

			selectedComponentButton = btn;

			ClearColors ();

			BetterDictionary<string,AvatarCreator.SortedAvatarComponent> comps = null;
			switch (btn.type) {
			case AvatarComponentType.eyes:
				comps = AvatarCreator.Instance.data.eyes;
				break;
			case AvatarComponentType.hair:
				comps = AvatarCreator.Instance.data.hair;
				break;
			case AvatarComponentType.nose:
				comps = AvatarCreator.Instance.data.nose;
				break;
			case AvatarComponentType.mouth:
				comps = AvatarCreator.Instance.data.mouth;
				break;
			case AvatarComponentType.beard:
				comps = AvatarCreator.Instance.data.beard;
				break;
			case AvatarComponentType.eyebrows:
				comps = AvatarCreator.Instance.data.eyebrows;
				break;
			case AvatarComponentType.top:
				comps = AvatarCreator.Instance.data.top;
				break;
			case AvatarComponentType.bottom:
				comps = AvatarCreator.Instance.data.bottom;
				break;
			case AvatarComponentType.shoes:
				comps = AvatarCreator.Instance.data.shoes;
				break;
			case AvatarComponentType.glasses:
				comps = AvatarCreator.Instance.data.glasses;
				break;
			case AvatarComponentType.necklaces:
				comps = AvatarCreator.Instance.data.necklaces;
				break;
			case AvatarComponentType.dresses:
				comps = AvatarCreator.Instance.data.dresses;
				break;
			case AvatarComponentType.overtop:
				comps = AvatarCreator.Instance.data.overtop;
				break;
			case AvatarComponentType.hat:
				comps = AvatarCreator.Instance.data.hat;
				break;
			case AvatarComponentType.handbags:
				comps = AvatarCreator.Instance.data.handbags;
				break;
			}

			ColorButton currentColorBtn = null;

			// Noses get a single color button tied to the avatar's skin color, with price "0" and
			// owned set to true. Its URL is the base url, then filesPath, then the file stored
			// under the skin color key. Both btn.id and the skin color key must be present in the
			// data.
			if (btn.type == AvatarComponentType.nose) {
				ColorButton cbtn = PoolManager.Instance.GetColorButton ();
				cbtn.transform.SetParent (colors,false);

				string filePath = comps.ValueOf (btn.id).filesPath;
				string colorUrl = AvatarCreator.Instance.avatarJson.model.url + filePath + comps.ValueOf (btn.id).colors.ValueOf (AvatarCreator.Instance.skinColor);

				cbtn.Init (btn.type,btn.id, filePath, AvatarCreator.Instance.skinColor, colorUrl, "0", true, ColorButtonClicked);

				currentColorBtn = cbtn;

			}else {
				// GetItemByKey returns a default pair for an unknown id, so btn.id has to be a key
				// of comps.
				var comp = comps.GetItemByKey (btn.id);

				foreach (var color in comp.Value.colors) {
					ColorButton cbtn = PoolManager.Instance.GetColorButton ();
					cbtn.transform.SetParent (colors,false);

					string colorUrl = AvatarCreator.Instance.avatarJson.model.url + comp.Value.filesPath + color.Value;

					// Pricing follows the same rule as the component list, but per color. A
					// missing or empty price becomes "0" and counts as owned. Otherwise the color
					// is owned only when purchased holds its key, and a null purchased leaves it
					// unowned.
					string price = "0";

					if (comp.Value.prices != null) {
						price = comp.Value.prices.ValueOf (color.Key);
						price = string.IsNullOrEmpty (price) ? "0" : price;
					}

					bool owned = false;

					if (price.Equals ("0")) {
						owned = true;
					} else if (comp.Value.purchased != null) {
						owned = comp.Value.purchased.HasKey (color.Key);

					}

					cbtn.Init (btn.type, btn.id, comp.Value.filesPath, color.Key, colorUrl, price, owned, ColorButtonClicked);

					// The first color is the default. A later color that the avatar's current data
					// already uses for this type takes over, and the last match wins.
					if (!currentColorBtn) {
						currentColorBtn = cbtn;
					}
						
					if (AvatarCurrentModel.Instance.avatarCurrentData.HasColor (btn.type, color.Key)) {
						currentColorBtn = cbtn;
					}
				}
			}

			// At least one color button must exist here. The default color is selected through
			// FirstClick, and every color button was given ColorButtonClicked as its callback.
			currentColorBtn.FirstClick ();
		}

	}

    /// <summary>
    /// Callback for every color button. If the type's toggle is not yet armed, it is armed here. As
    /// a result, after a color is picked, the next press on that type removes the component instead
    /// of reloading the list. The arrow then moves from the old color to the new one, and the
    /// component button shows this color's price and owned state.
    /// </summary>
    void ColorButtonClicked(ColorButton btn)
    {
		string typeItemName = btn.avatarComponentType.ToString ();
		if (ComponentToggle.AllToggles.ContainsKey (typeItemName) && !ComponentToggle.AllToggles [typeItemName].remove) {
			ComponentToggle.AllToggles [typeItemName].Toggle ();
		}
		
		if (selectedColorButton) {
			selectedColorButton.SetArrow (false);
		}
		
		selectedColorButton = btn;
		selectedColorButton.SetArrow (true);

        selectedComponentButton.SetSelectedButtonStats(btn.price, btn.owned);
    }

	public void ClearColors ()
	{
		// Reparenting under the pool removes the child from colors, so childCount drops on every
		// pass; without it the loop would not end. Setting parent directly keeps the child's world
		// position.
		while (colors.childCount > 0) {
			GameObject child = colors.GetChild (0).gameObject;
			child.transform.parent = PoolManager.Instance.transform;
			child.SetActive (false);
		}
	}

	public void ClearComponents ()
	{
		// Returns the component buttons to the pool the same way ClearColors does.
		while (avatarComponents.childCount > 0) {
			GameObject child = avatarComponents.GetChild (0).gameObject;
			child.transform.parent = PoolManager.Instance.transform;
			child.SetActive (false);
		}
	}
}
