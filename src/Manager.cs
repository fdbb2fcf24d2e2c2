/*
 * A persistent singleton that holds the session and member ids, the point balance and the camera
 * view ranges for each gender. Start picks a pair of ViewVectors by screen aspect ratio and
 * converts them once. CheckForSavedSession sends the user to the avatar scene or the login scene,
 * depending on whether PlayerPrefs holds a session. Update opens the current scene's exit message
 * on Escape. Static helpers convert colors to and from hex and encode the stored session string.
 */
using UnityEngine;
using Ralvirel;
using System.Collections.Generic;

public class Manager : MonoBehaviour {

	public static Manager Instance;

	public string sessionID;
	public int memberID;
	public int balance;

	public bool highQualityModels;

	/// <summary>
	/// Inspector defaults, replaced in Start by the aspect-specific pair when one matches.
	/// </summary>
	public ViewVectors male;
	public ViewVectors female;

	[SerializeField]
	private ViewVectors male_3_4;
	[SerializeField]
	private ViewVectors female_3_4;

	[SerializeField]
	private ViewVectors male_9_16;
	[SerializeField]
	private ViewVectors female_9_16;

	[SerializeField]
	private ViewVectors male_10_16;
	[SerializeField]
	private ViewVectors female_10_16;

	[SerializeField]
	private ViewVectors male_4_5;
	[SerializeField]
	private ViewVectors female_4_5;

	[SerializeField]
	private ViewVectors male_2_3;
	[SerializeField]
	private ViewVectors female_2_3;

	static Dictionary<string, int> kv;

	void Awake ()
	{
		// A Manager in a scene loaded later finds Instance already set and destroys itself, so the
		// first one survives across loads with its state.
		if (Instance) {
			Destroy (this.gameObject);
			return;
		} else {
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
	}

	void Start ()
	{
		// aspect is width divided by height, so portrait screens fall below 1. Each band catches
		// the ratio it logs: 9:16 = 0.5625 < 0.6, 10:16 = 0.625 < 0.64, 2:3 ≈ 0.667 < 0.7, 3:4 =
		// 0.75 < 0.775, 4:5 = 0.8 < 0.9. At 0.9 or above, the inspector defaults stay.
		if (Camera.main.aspect != 0) {
			if (Camera.main.aspect < 0.6f) {
				
				Debug.Log ("9:16");
				male = male_9_16;
				
				female = female_9_16;
			} else if (Camera.main.aspect < 0.64f) {
				
				Debug.Log ("10:16");
				male = male_10_16;
				
				female = female_10_16;
			} else if (Camera.main.aspect < 0.7f) {
				
				Debug.Log ("2:3");
				male = male_2_3;
				
				female = female_2_3;
			} else if (Camera.main.aspect < 0.775f) {
				
				Debug.Log ("3:4");
				
				male = male_3_4;
				
				female = female_3_4;
			} else if (Camera.main.aspect < 0.9f) {
				
				Debug.Log ("4:5");
				male = male_4_5;
				
				female = female_4_5;
			}
		}
		
		// Converts whichever pair is in use. The initialized flag stops a repeat call from
		// flipping the values back.
		male.CorrectProgrammingValues ();
		female.CorrectProgrammingValues ();
	}

	public void CheckForSavedSession ()
	{
		//if we have a saved session ID, load the avatar creator scene
		if (PlayerPrefs.HasKey ("Session")) {

			Instance.sessionID = Decrypt (PlayerPrefs.GetString ("Session"));
            Application.LoadLevel("AvatarCreatorScene");
		} else {
            //else load the login scene
            Application.LoadLevel("LoginScene");
		}
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Each scene's singleton must exist, because its exitMessage is read directly.
            switch (Application.loadedLevelName)
            {
                case "AvatarCreatorScene":
                    AvatarCreator.Instance.exitMessage.SetActive(true);
                    break;
                case "LoginScene":
                    LoginPage.Instance.exitMessage.SetActive(true); 
                    break;
            }
        }

    }

	public void GetBalance (GetSocialPointsBalance.OnBalanceReceived callback)
	{
        GetComponent<GetSocialPointsBalance>().Execute((GetSocialPointsBalance b) =>
        {
			// int.Parse throws on a non-numeric balance, and in that case callback is never
			// called.
			balance = int.Parse (b.balance);
			callback (b);
		});
	}

	public static string ColorToHex (Color32 color)
	{
		// Alpha is dropped. Example: (255, 128, 0, any alpha) gives FF8000.
		string hexCode = color.r.ToString ("X2") + color.g.ToString ("X2") + color.b.ToString ("X2");
		return hexCode;
	}

	public static Color32 HexToColor (string hex)
	{
		// Reads the first six characters as RRGGBB with no # prefix, and alpha is always 255.
		// Example: FF8000 gives (255, 128, 0, 255).
		byte r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
		return new Color32 (r, g, b, 255);
	}

	public static string Encrypt (string text)
	{

		string returnText = string.Empty;

		// Reverses the text and shifts each character up by one code unit, so ab1 becomes 2cb.
		// Decrypt undoes this by reversing again and shifting down.
		for (int i = text.Length - 1; i > -1; i--) {
			returnText += (char)(text [i] + 1);
		}
		return returnText;
	}

	public static string Decrypt (string text)
	{
		
		string returnText = string.Empty;
		
		for (int i = text.Length - 1; i > -1; i--) {
			returnText += (char)(text [i] - 1);
		}
		return returnText;
	}
}

[System.Serializable]
public class ViewVectors
{
	public Vector2 skinMin;
	public Vector2 skinMax;
	public Vector2 faceMin;
	public Vector2 faceMax;
	public Vector2 clothingMin;
	public Vector2 clothingMax;
	public Vector2 fullPreviewMin;
	public Vector2 fullPreviewMax;
	public Vector2 facePreviewMin;
	public Vector2 facePreviewMax;

	private bool initialized;

	/// <summary>
	/// Runs only once per instance. For each min/max pair, the y values are swapped and then max is
	/// negated.
	/// </summary>
	public void CorrectProgrammingValues ()
	{
		if (!initialized) {
			initialized = true;
			
			CorrectOneView (ref skinMin, ref skinMax);
			CorrectOneView (ref faceMin, ref faceMax);
			CorrectOneView (ref clothingMin, ref clothingMax);
			CorrectOneView (ref fullPreviewMin, ref fullPreviewMax);
			CorrectOneView (ref facePreviewMin, ref facePreviewMax);
		}
	}

	public void CorrectOneView (ref Vector2 min, ref Vector2 max)
	{
		// Example: min (0.1, 0.2) and max (0.9, 0.8) become min (0.1, 0.8) and max (-0.9, -0.2).
		float temp = min.y;
		min.y = max.y;
		max.y = temp;
		max = -max;
	}
}
