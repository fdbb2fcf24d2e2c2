/*
 * Shows the avatar as stacked UI Image layers, one per part, by downloading each part's texture
 * from a URL in a coroutine and putting it on the matching layer as a sprite. Awake sets the
 * static Instance, callers add parts through DownloadAvatarComponent, and RemoveAvatarComponent
 * takes them away. A download marked owned writes id, path and color into avatarCurrentData; other
 * downloads only change what is shown, and GetBackToOwnedComponent reloads the last owned part
 * after a try-on. A counter of pending downloads turns the wait message on and off. Top, bottom
 * and overtop are kept in temporary storage so they can come back when a dress replaces them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable set of on/off flags, one per avatar part, each starting as false.
/// </summary>
[System.Serializable]
public class AvailableComponents
{
	public bool body = false;
	public bool eyes = false;
	public bool hair = false;
	public bool nose = false;
	public bool mouth = false;
	public bool beard = false;
	public bool eyebrows = false;

	public bool top = false;
	public bool bottom = false;
	public bool shoes = false;
	public bool glasses = false;
	public bool necklaces = false;
	public bool dresses = false;
	public bool overtop = false;
	public bool hat = false;
	public bool handbags = false;
}

public class AvatarCurrentModel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it points at the last AvatarCurrentModel to wake.
	/// </summary>
	public static AvatarCurrentModel Instance;
	/// <summary>
	/// Holds the five arguments of one download so the same part can be replayed later through
	/// DownloadAvatarComponent; Set overwrites the fields in place, so any holder of the same
	/// object sees the new values.
	/// </summary>
	[System.Serializable]
	public class ComponentTemporaryStorage
	{
		public AvatarComponentType avatarComponent;
		public string id;
		public string color;
		public string path;
		public string url;
		/// <summary>
		/// Used for lastOwnedStorage in Awake, which leaves avatarComponent at the enum's default
		/// value and the strings null until Set runs.
		/// </summary>
		public ComponentTemporaryStorage(){}
		public ComponentTemporaryStorage(
			AvatarComponentType avatarComponent,
			string id,
			string color,
			string path,
			string url)
		{
			this.avatarComponent = avatarComponent;
			this.id = id;
			this.color = color;
			this.path = path;
			this.url = url;
		}
		public void Set(
			AvatarComponentType avatarComponent,
			string id,
			string color,
			string path,
			string url)
		{
			this.avatarComponent = avatarComponent;
			this.id = id;
			this.color = color;
			this.path = path;
			this.url = url;
		}
	}
	[SerializeField] Image spritePrefab;
	// Current model saved here
	public string body_Url;
	public Image body;
	public string eyes_Url;
	public Image eyes;
	public string hair_Url;
	public Image hair;
	public string nose_Url;
	public Image nose;
	public string mouth_Url;
	public Image mouth;
	public string beard_Url;
	public Image beard;
	public string eyebrows_Url;
	public Image eyebrows;

	public string top_Url;
	public Image top;
	public string bottom_Url;
	public Image bottom;
	/// <summary>
	/// Other layer for bottoms whose URL contains "-over"; after a bottom download only one of
	/// bottom and bottomOver is active, and the shared bottom_Url covers both.
	/// </summary>
	public Image bottomOver;
	public string shoes_Url;
	public Image shoes;
	public string glasses_Url;
	public Image glasses;
	public string necklaces_Url;
	public Image necklaces;

	public string dresses_Url;
	public Image dresses;

	public string overtop_Url;
	public Image overtop;

	public string hat_Url;
	public Image hat;
	public string handbags_Url;
	public Image handbags;

	/// <summary>
	/// Init hides it, and the next download shows it again and reapplies the skin offsets from
	/// AvatarCreator.viewVectors.
	/// </summary>
	public RectTransform modelParent;
	/// <summary>
	/// Destroyed and rebuilt through AvatarCreator after every successful download while the model
	/// is visible.
	/// </summary>
	public RectTransform modelParentFace;

	/// <summary>
	/// Receives the owned selection: id, path and color per part, and only the color string for
	/// body.
	/// </summary>
	public AvatarCurrentData avatarCurrentData;

	/// <summary>
	/// The last download requested with both owned and saveAsLastOwned set; GetBackToOwnedComponent
	/// replays it.
	/// </summary>
	public ComponentTemporaryStorage lastOwnedStorage;
	
	/// <summary>
	/// The most recent top, bottom and overtop shown, owned or not, kept so that they can be
	/// downloaded again when a dress is taken off by a top, bottom or overtop download.
	/// </summary>
	private ComponentTemporaryStorage topStorage;
	private ComponentTemporaryStorage bottomStorage;
	private ComponentTemporaryStorage overtopStorage;

	/// <summary>
	/// True only when putting on the current dress actually hid a visible overtop; top and bottom
	/// downloads restore the overtop only in that case.
	/// </summary>
	private bool overtopWasBeforeDresses;
	
	void Awake()
	{
		Instance = this;
		lastOwnedStorage = new ComponentTemporaryStorage();
	}

	/// <summary>
	/// Resets the model to nothing shown. Stopping coroutines first keeps downloads still in flight
	/// from putting parts back after the reset, and stillWaiting is zeroed because stopped
	/// coroutines never decrement it. Each RemoveAvatarComponent call also empties that part's
	/// owned data, and hiding modelParent makes the next download reapply the view offsets.
	/// </summary>
	public void Init()
	{
		StopAllCoroutines();
		stillWaiting = 0;
		RemoveAvatarComponent("body");
		RemoveAvatarComponent("eyes");
		RemoveAvatarComponent("hair");
		RemoveAvatarComponent("nose");
		RemoveAvatarComponent("mouth");
		RemoveAvatarComponent("beard");
		RemoveAvatarComponent("eyebrows");

		RemoveAvatarComponent("top");
		RemoveAvatarComponent("bottom");
		RemoveAvatarComponent("shoes");
		RemoveAvatarComponent("glasses");
		RemoveAvatarComponent("necklaces");

		RemoveAvatarComponent("dresses");
		RemoveAvatarComponent("overtop");
		RemoveAvatarComponent("hat");
		RemoveAvatarComponent("handbags");
		modelParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Undoes a try-on. The tried type comes from AvatarCreator's current color button; when a
	/// toggle exists for it and it differs from the last owned type, the tried part is removed and
	/// its toggle flipped. For example, trying a hat while the last owned part was a top removes
	/// the hat and reloads the top. The reload counts as owned but does not overwrite
	/// lastOwnedStorage.
	/// </summary>
	public void GetBackToOwnedComponent()
	{
		AvatarComponentType triedType = AvatarCreator.Instance.currentItemColorBtn.avatarComponentType;
		if(ComponentToggle.AllToggles.ContainsKey(triedType.ToString()) && !lastOwnedStorage.avatarComponent.Equals(triedType))
		{
			RemoveAvatarComponent(triedType.ToString());
			ComponentToggle.AllToggles[triedType.ToString()].Toggle();
		}
		DownloadAvatarComponent(lastOwnedStorage.avatarComponent, lastOwnedStorage.id, lastOwnedStorage.color, lastOwnedStorage.path, lastOwnedStorage.url, true, false);
	}

	/// <summary>
	/// Returns at once, because the download runs as a coroutine; saveAsLastOwned only takes effect
	/// when owned is also true.
	/// </summary>
	public void DownloadAvatarComponent(AvatarComponentType avatarComponent, string id, string color, string path, string url, bool owned, bool saveAsLastOwned)
	{
		StartCoroutine(DownloadAvatarComponentCo(avatarComponent, id, color, path, url, owned, saveAsLastOwned));
	}

	/// <summary>
	/// Number of download coroutines still running. A body download first raises it to 1, then
	/// starts the nose download, which runs up to its first yield at once and raises it to 2; the
	/// wait message goes off only when both have finished and it is back to 0.
	/// </summary>
	private int stillWaiting = 0;
	IEnumerator DownloadAvatarComponentCo(AvatarComponentType avatarComponent, string id, string color, string path, string url, bool owned, bool saveAsLastOwned)
	{
		stillWaiting = stillWaiting + 1;
		AvatarCreator.Instance.WaitMessageStatus(true);
		if(saveAsLastOwned && owned)
		{
			lastOwnedStorage.Set(avatarComponent, id, color, path, url);
		}
		// The first download after Init, or after anything else hides the model, shows it again
		// with the skin offsets.
		if(!modelParent.gameObject.activeSelf)
		{
			modelParent.gameObject.SetActive(true);
			modelParent.offsetMin =AvatarCreator.Instance.viewVectors.skinMin;
			modelParent.offsetMax =AvatarCreator.Instance.viewVectors.skinMax;
		}
		// if body must import nose at the same time
		if(avatarComponent == AvatarComponentType.body)
		{
			// The body's color is the skin color, which also chooses which nose texture matches.
			AvatarCreator.Instance.skinColor = color;

			// download NOSE too
			// check if nose has an id e.g not empty, if so assign, otherwise take the first available one
			string noseID;
			// Keeps the nose already in the owned data; with no id yet, the first nose entry in
			// the data is used.
			if(!string.IsNullOrEmpty(avatarCurrentData.nose.id))
			{
				noseID = avatarCurrentData.nose.id;
			}
			else
			{
				noseID = AvatarCreator.Instance.data.nose[0].Key;
			}
			// The nose URL is the model base URL, then the nose's files path, then the file for
			// this skin color; it is downloaded with saveAsLastOwned false so that
			// lastOwnedStorage stays on the body.
			string nosePath = AvatarCreator.Instance.data.nose.ValueOf (noseID).filesPath;
			// get the one with the skin color
			string noseUrl = AvatarCreator.Instance.avatarJson.model.url + nosePath + AvatarCreator.Instance.data.nose.ValueOf (noseID).colors.ValueOf(color);
			// download avatar nose
			DownloadAvatarComponent(AvatarComponentType.nose, noseID, color, nosePath, noseUrl, owned, false);
			}

		// Yielding the WWW pauses the coroutine until the request finishes.
		WWW www = new WWW(url);
		yield return www;
		// Success needs both no error and a texture; on failure the error message shows and
		// nothing changes, but the counter below is still decremented.
		if(string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			// If the model was hidden while the request was running, the texture is dropped and
			// nothing is applied.
			if(modelParent.gameObject.activeSelf)
			{
				switch(avatarComponent)
				{
				case AvatarComponentType.body:
					// A URL equal to the one already shown changes nothing at all, including the
					// owned data.
					if(!body_Url.Equals(url))
					{
						if(owned) avatarCurrentData.body =color;
						if(!body.gameObject.activeSelf)body.gameObject.SetActive(true);
						body_Url = url;
						// The sprite covers the whole texture and uses its center as the pivot;
						// every part below is built the same way.
						body.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
						// If nose was laready loaded because it was faster, load it now, otherwise at the end of process will be deleted
						if(noseLoadedBeforeBody)
						{
							// The flag is cleared first so the stashed nose is applied only once.
							noseLoadedBeforeBody = false;
							LoadNose();
						}
					}
					break;
				case AvatarComponentType.eyes:
					if(!eyes_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.eyes.color =color;
							avatarCurrentData.eyes.path = path;
							avatarCurrentData.eyes.id = id;
						}
						if(!eyes.gameObject.activeSelf)eyes.gameObject.SetActive(true);
						eyes_Url = url;
						eyes.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.hair:
					if(!hair_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.hair.color =color;
							avatarCurrentData.hair.path = path;
							avatarCurrentData.hair.id = id;
						}
						if(!hair.gameObject.activeSelf)hair.gameObject.SetActive(true);
						hair_Url = url;
						hair.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.nose:
					if(!nose_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.nose.color =color;
							avatarCurrentData.nose.path = path;
							avatarCurrentData.nose.id = id;
						}
						if(!nose.gameObject.activeSelf)nose.gameObject.SetActive(true);
						// nose_Url is set even when the sprite is deferred, so a repeat request
						// for the same nose is skipped and the stashed texture waits for the body.
						nose_Url = url;

						// the body shown, owned or tried, is already in this skin color
						if(body_Url.Equals(AvatarCreator.Instance.avatarJson.model.url + AvatarCreator.Instance.data.body.colors.ValueOf(color)))
						{
							nose.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
						}
						else
						{
							noseLoadedBeforeBody = true;
							noseTexture = www.texture;
						}
					}
					break;
				case AvatarComponentType.mouth:
					if(!mouth_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.mouth.color =color;
							avatarCurrentData.mouth.path = path;
							avatarCurrentData.mouth.id = id;
						}
						if(!mouth.gameObject.activeSelf)mouth.gameObject.SetActive(true);
						mouth_Url = url;
						mouth.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.beard:
					if(!beard_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.beard.color =color;
							avatarCurrentData.beard.path = path;
							avatarCurrentData.beard.id = id;
						}
						if(!beard.gameObject.activeSelf)beard.gameObject.SetActive(true);
						beard_Url = url;
						beard.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.eyebrows:
					if(!eyebrows_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.eyebrows.color =color;
							avatarCurrentData.eyebrows.path = path;
							avatarCurrentData.eyebrows.id = id;
						}
						if(!eyebrows.gameObject.activeSelf)eyebrows.gameObject.SetActive(true);
						eyebrows_Url = url;
						eyebrows.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.top:
					if(!top_Url.Equals(url))
					{
						// dress and top are not compatible
						if(RemoveAvatarComponent(AvatarComponentType.dresses.ToString()))
						{
							// if dresses was full
							// return bottom if was in bottomStorage
							if(bottomStorage != null)
							{
								DownloadAvatarComponent(bottomStorage.avatarComponent, bottomStorage.id, bottomStorage.color, bottomStorage.path, bottomStorage.url, true, false);
							}
							if(overtopWasBeforeDresses && overtopStorage != null)
							{
								DownloadAvatarComponent(overtopStorage.avatarComponent, overtopStorage.id, overtopStorage.color, overtopStorage.path, overtopStorage.url, true, false);
							}
							// The storages are cleared after the restores start; each restored
							// download fills its own storage again when it completes.
							bottomStorage = null;
							overtopStorage = null;
						}
						// Stored whether owned or not, so that whatever top was last shown comes
						// back after a dress.
						if(topStorage == null)
						{
							topStorage = new ComponentTemporaryStorage(avatarComponent, id, color, path, url);
						}
						else
						{
							topStorage.Set(avatarComponent, id, color, path, url);
						}
						if(owned)
						{
							avatarCurrentData.top.color =color;
							avatarCurrentData.top.path = path;
							avatarCurrentData.top.id = id;
						}
						if(!top.gameObject.activeSelf)top.gameObject.SetActive(true);
						top_Url = url;
						top.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.bottom:
					if(!bottom_Url.Equals(url))
					{
						// dress and bottom are not compatible
						if(RemoveAvatarComponent(AvatarComponentType.dresses.ToString()))
						{
							// if dresses was full
							// return top if was in topStorage
							if(topStorage != null)
							{
								DownloadAvatarComponent(topStorage.avatarComponent, topStorage.id, topStorage.color, topStorage.path, topStorage.url, true, false);
							}
							if(overtopWasBeforeDresses && overtopStorage != null)
							{
								DownloadAvatarComponent(overtopStorage.avatarComponent, overtopStorage.id, overtopStorage.color, overtopStorage.path, overtopStorage.url, true, false);
							}
							topStorage = null;
							overtopStorage = null;
						}
						if(bottomStorage == null)
						{
							bottomStorage = new ComponentTemporaryStorage(avatarComponent, id, color, path, url);
						}
						else
						{
							bottomStorage.Set(avatarComponent, id, color, path, url);
						}
						if(owned)
						{
							avatarCurrentData.bottom.color =color;
							avatarCurrentData.bottom.path = path;
							avatarCurrentData.bottom.id = id;
						}
						bottom_Url = url;
						// A URL containing "-over" puts the texture on bottomOver and hides
						// bottom; any other URL does the opposite.
						if(url.Contains("-over"))
						{
							bottom.gameObject.SetActive(false);
							if(!bottomOver.gameObject.activeSelf)
								bottomOver.gameObject.SetActive(true);
							bottomOver.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
						}
						else
						{
							bottomOver.gameObject.SetActive(false);
							if(!bottom.gameObject.activeSelf)
								bottom.gameObject.SetActive(true);
							bottom.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
						}
					}
					break;
				case AvatarComponentType.shoes:
					if(!shoes_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.shoes.color =color;
							avatarCurrentData.shoes.path = path;
							avatarCurrentData.shoes.id = id;
						}
						if(!shoes.gameObject.activeSelf)shoes.gameObject.SetActive(true);
						shoes_Url = url;
						shoes.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.glasses:
					if(!glasses_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.glasses.color =color;
							avatarCurrentData.glasses.path = path;
							avatarCurrentData.glasses.id = id;
						}
						if(!glasses.gameObject.activeSelf)glasses.gameObject.SetActive(true);
						glasses_Url = url;
						glasses.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.necklaces:
					if(!necklaces_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.necklaces.color =color;
							avatarCurrentData.necklaces.path = path;
							avatarCurrentData.necklaces.id = id;
						}
						if(!necklaces.gameObject.activeSelf)necklaces.gameObject.SetActive(true);
						necklaces_Url = url;
						necklaces.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.dresses:
					if(!dresses_Url.Equals(url))
					{
						//Top is not compatible with dress
						RemoveAvatarComponent(AvatarComponentType.top.ToString());
						RemoveAvatarComponent(AvatarComponentType.bottom.ToString());
						// Records whether an overtop was visible, which decides whether it returns
						// when the dress is taken off.
						if(RemoveAvatarComponent(AvatarComponentType.overtop.ToString()))
						{
							overtopWasBeforeDresses = true;
						}
						else
						{
							overtopWasBeforeDresses = false;
						}
						if(owned)
						{
							avatarCurrentData.dresses.color =color;
							avatarCurrentData.dresses.path = path;
							avatarCurrentData.dresses.id = id;
						}
						if(!dresses.gameObject.activeSelf)dresses.gameObject.SetActive(true);
						dresses_Url = url;
						dresses.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.overtop:
					if(!overtop_Url.Equals(url))
					{
						// top and overtop are not compatible with dress
						if(RemoveAvatarComponent(AvatarComponentType.dresses.ToString()))
						{
							// if dresses was full
							// return top or bottom if was in storage
							if(topStorage != null)
							{
								DownloadAvatarComponent(topStorage.avatarComponent, topStorage.id, topStorage.color, topStorage.path, topStorage.url, true, false);
							}
							if(bottomStorage != null)
							{
								DownloadAvatarComponent(bottomStorage.avatarComponent, bottomStorage.id, bottomStorage.color, bottomStorage.path, bottomStorage.url, true, false);
							}
							topStorage = null;
							bottomStorage = null;
						}
						// Kept whether owned or not, like the top and bottom storages.
						if(overtopStorage == null)
						{
							overtopStorage = new ComponentTemporaryStorage(avatarComponent, id, color, path, url);
						}
						else
						{
							overtopStorage.Set(avatarComponent, id, color, path, url);
						}
						if(owned)
						{
							avatarCurrentData.overtop.color =color;
							avatarCurrentData.overtop.path = path;
							avatarCurrentData.overtop.id = id;
						}
						if(!overtop.gameObject.activeSelf)overtop.gameObject.SetActive(true);
						overtop_Url = url;
						overtop.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.hat:
					if(!hat_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.hat.color =color;
							avatarCurrentData.hat.path = path;
							avatarCurrentData.hat.id = id;
						}
						if(!hat.gameObject.activeSelf)hat.gameObject.SetActive(true);
						hat_Url = url;
						hat.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				case AvatarComponentType.handbags:
					if(!handbags_Url.Equals(url))
					{
						if(owned)
						{
							avatarCurrentData.handbags.color =color;
							avatarCurrentData.handbags.path = path;
							avatarCurrentData.handbags.id = id;
						}
						if(!handbags.gameObject.activeSelf)handbags.gameObject.SetActive(true);
						handbags_Url = url;
						handbags.sprite = Sprite.Create(www.texture, new Rect(0f,0f,www.texture.width,www.texture.height),Vector3.one*0.5f);
					}
					break;
				}
				// Lets Unity release assets that are no longer referenced, such as the sprite a
				// layer has just replaced.
				Resources.UnloadUnusedAssets();
				if(modelParentFace)
				{
					// face grows weird for ex if glasses appear. This way it fixes
					Destroy(modelParentFace.gameObject);
					// Runs after every successful download while the model is visible, whatever
					// the part.
					AvatarCreator.Instance.CreateModelParentFace();
				}
			}
		}
		else
		{
			AvatarCreator.Instance.ShowErrorMessage();
		}

		// Reached on both success and failure, so the wait message cannot stay on because of a
		// failed download.
		stillWaiting = stillWaiting - 1;
		if(stillWaiting == 0)
		{
			AvatarCreator.Instance.WaitMessageStatus(false);
		}
	}

	/// <summary>
	/// Set when a nose texture arrives before a body of its skin color; the body case clears it and
	/// applies noseTexture.
	/// </summary>
	private bool noseLoadedBeforeBody = false;
	private Texture2D noseTexture;
	/// <summary>
	/// Needs noseTexture to be set, which the nose case does whenever it raises
	/// noseLoadedBeforeBody.
	/// </summary>
	public void LoadNose()
	{
		nose.sprite = Sprite.Create(noseTexture, new Rect(0f,0f,noseTexture.width,noseTexture.height),Vector3.one*0.5f);
	}

	/// <summary>
	/// Parses the name with Enum.Parse, so it must exactly match an AvatarComponentType name. The
	/// owned data for the part is emptied whether or not it was shown, but the result is true only
	/// when a visible layer was hidden. Callers use that result to tell whether a dress or overtop
	/// was really on.
	/// </summary>
	public bool RemoveAvatarComponent(string avatarComponentType) 
	{
		AvatarComponentType componentToRemove = (AvatarComponentType)Enum.Parse(typeof(AvatarComponentType), avatarComponentType);

		AvatarComponentData componentData = null;
		bool isRemoved = false;
		switch(componentToRemove)
		{
		case AvatarComponentType.body:
			// Body's owned value is only a color string, so it is emptied here rather than through
			// componentData.
			avatarCurrentData.body = string.Empty;
			if(body.gameObject.activeSelf)
			{
				body.gameObject.SetActive(false);
				body_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.eyes:
			componentData = avatarCurrentData.eyes;
			if( eyes.gameObject.activeSelf)
			{
				eyes.gameObject.SetActive(false);
				eyes_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.hair:
			componentData = avatarCurrentData.hair;
			if(hair.gameObject.activeSelf)
			{
				hair.gameObject.SetActive(false);
				hair_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.nose:
			componentData = avatarCurrentData.nose;
			if(nose.gameObject.activeSelf)
			{
				nose.gameObject.SetActive(false);
				nose_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.mouth:
			componentData = avatarCurrentData.mouth;
			if(mouth.gameObject.activeSelf)
			{
				mouth.gameObject.SetActive(false);
				mouth_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.beard:
			componentData = avatarCurrentData.beard;
			if(beard.gameObject.activeSelf)
			{
				beard.gameObject.SetActive(false);
				beard_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.eyebrows:
			componentData = avatarCurrentData.eyebrows;
			if(eyebrows.gameObject.activeSelf)
			{
				eyebrows.gameObject.SetActive(false);
				eyebrows_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.top:
			componentData = avatarCurrentData.top;
			if(top.gameObject.activeSelf)
			{
				top.gameObject.SetActive(false);
				top_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.bottom:
			componentData = avatarCurrentData.bottom;
			// A bottom counts as shown on either layer, and both layers are hidden together.
			if(bottom.gameObject.activeSelf || bottomOver.gameObject.activeSelf)
			{
				bottomOver.gameObject.SetActive(false);
				bottom.gameObject.SetActive(false);
				bottom_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.shoes:
			componentData = avatarCurrentData.shoes;
			if(shoes.gameObject.activeSelf)
			{
				shoes.gameObject.SetActive(false);
				shoes_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.glasses:
			componentData = avatarCurrentData.glasses;
			if(glasses.gameObject.activeSelf)
			{
				glasses.gameObject.SetActive(false);
				glasses_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.necklaces:
			componentData = avatarCurrentData.necklaces;
			if(necklaces.gameObject.activeSelf)
			{
				necklaces.gameObject.SetActive(false);
				necklaces_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.dresses:
			componentData = avatarCurrentData.dresses;
			if(dresses.gameObject.activeSelf)
			{
				dresses.gameObject.SetActive(false);
				dresses_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.overtop:
			componentData = avatarCurrentData.overtop;
			if(overtop.gameObject.activeSelf)
			{
				overtop.gameObject.SetActive(false);
				overtop_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.hat:
			componentData = avatarCurrentData.hat;
			if(hat.gameObject.activeSelf)
			{
				hat.gameObject.SetActive(false);
				hat_Url = string.Empty;
				isRemoved = true;
			}
			break;
		case AvatarComponentType.handbags:
			componentData = avatarCurrentData.handbags;
			if(handbags.gameObject.activeSelf)
			{
				handbags.gameObject.SetActive(false);
				handbags_Url = string.Empty;
				isRemoved = true;
			}
			break;
		default:
			break;
		}

		// Clears id, path and color even for a part that wasn't shown, which is what lets Init
		// wipe the whole owned selection.
		if(componentData != null)
		{
			componentData.color = string.Empty;
			componentData.id = string.Empty;
			componentData.path = string.Empty;
		}
		return isRemoved;
	}
}
