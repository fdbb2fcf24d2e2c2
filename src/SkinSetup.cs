/*
 * Shows one colour button under colors for each body colour of the current model, and keeps the
 * arrow on the last clicked button. It also returns the colour buttons to the pool.
 */
using UnityEngine;

public class SkinSetup : MonoBehaviour
{
	public static SkinSetup Instance;

	public Transform colors;

	ColorButton selectedColorButton;

	void Awake ()
	{
		Instance = this;
	}

	// One button for each body colour of the model; the avatar's skin colour, or else the first, is marked.
	public void SetSkinColors ()
	{
		ColorButton currentColorBtn = null;

		foreach (var color in AvatarCreator.Instance.data.body.colors) {
			ColorButton cbtn = PoolManager.Instance.GetColorButton ();
			cbtn.transform.SetParent (colors, false);

			string colorUrl = AvatarCreator.Instance.avatarJson.model.url + color.Value;
			cbtn.Init (AvatarComponentType.body, string.Empty, string.Empty, color.Key, colorUrl, "0", true, ColorButtonClicked);

			// The first button is always taken, and each owned colour replaces it, so the last
			// owned colour wins: with A, B, C and only B owned, A is taken first and then B
			// replaces it.
			if (!currentColorBtn || AvatarCurrentModel.Instance.avatarCurrentData.HasColor (AvatarComponentType.body, color.Key)) {
				currentColorBtn = cbtn;
			}
		}

		currentColorBtn.SetAsCurrentSelected ();
	}

	void ColorButtonClicked (ColorButton btn)
	{
		if (selectedColorButton) {
			selectedColorButton.SetArrow (false);
		}

		selectedColorButton = btn;
		selectedColorButton.SetArrow (true);
	}

	public void ClearColors ()
	{
		while (colors.childCount > 0) {
			GameObject child = colors.GetChild (0).gameObject;
			// Moving the child under the pool takes it out of colors, so childCount falls and the
			// loop ends.
			child.transform.parent = PoolManager.Instance.transform;
			child.SetActive (false);
		}
	}
}
