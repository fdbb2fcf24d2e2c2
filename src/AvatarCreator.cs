using System;
using System.Collections;
using System.Collections.Generic;
using SyviVio;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Ralvirel;

public class AvatarCreator : MonoBehaviour
{
	public enum Gender
	{
		Male,
		Female
	}

	public class Model
	{
		public string id;
		public string icon;
		public string url;
		public SpriteRenderer sprite;
	}

	public class AvatarJson
	{
		public bool result;
		public string error;
		public AvatarModel model;
	}

	public class AvatarModel
	{
		public string id;
		public string gender;
		public string url;
		public string used;
		public AvatarData data;
		public AvatarData dataHQ;
	}

	public class AvatarData
	{
		public AvatarBody body;
		public Dictionary<string, AvatarComponent> eyes;
		public Dictionary<string, AvatarComponent> hair;
		public Dictionary<string, AvatarComponent> nose;
		public Dictionary<string, AvatarComponent> mouth;
		public Dictionary<string, AvatarComponent> beard;
		public Dictionary<string, AvatarComponent> eyebrows;
		public Dictionary<string, AvatarComponent> top;
		public Dictionary<string, AvatarComponent> bottom;
		public Dictionary<string, AvatarComponent> shoes;
		public Dictionary<string, AvatarComponent> glasses;
		public Dictionary<string, AvatarComponent> necklaces;
		public Dictionary<string, AvatarComponent> dresses;
		public Dictionary<string, AvatarComponent> overtop;
		public Dictionary<string, AvatarComponent> hat;
		public Dictionary<string, AvatarComponent> handbags;
	}

	public class AvatarBody
	{
		public Dictionary<string, string> colors;
		public string used;
	}

	public class AvatarComponent
	{
		public Dictionary<string, string> colors;
		public Dictionary<string, string> prices;
		public Dictionary<string, string> purchased;
		public string shopFileName;
		public string filesPath;
		public string used;
	}

	public class SortedAvatarData
	{
		public SortedAvatarBody body;
		public BetterDictionary<string, SortedAvatarComponent> eyes;
		public BetterDictionary<string, SortedAvatarComponent> hair;
		public BetterDictionary<string, SortedAvatarComponent> nose;
		public BetterDictionary<string, SortedAvatarComponent> mouth;
		public BetterDictionary<string, SortedAvatarComponent> beard;
		public BetterDictionary<string, SortedAvatarComponent> eyebrows;
		public BetterDictionary<string, SortedAvatarComponent> top;
		public BetterDictionary<string, SortedAvatarComponent> bottom;
		public BetterDictionary<string, SortedAvatarComponent> shoes;
		public BetterDictionary<string, SortedAvatarComponent> glasses;
		public BetterDictionary<string, SortedAvatarComponent> necklaces;
		public BetterDictionary<string, SortedAvatarComponent> dresses;
		public BetterDictionary<string, SortedAvatarComponent> overtop;
		public BetterDictionary<string, SortedAvatarComponent> hat;
		public BetterDictionary<string, SortedAvatarComponent> handbags;

		public SortedAvatarData (AvatarData avatarData)
		{
			this.body = new SortedAvatarBody (avatarData.body);

			if (avatarData.eyes != null)
			{
				this.eyes = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.eyes)
				{
					this.eyes.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.hair != null)
			{
				this.hair = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.hair)
				{
					this.hair.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.nose != null)
			{
				this.nose = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.nose)
				{
					this.nose.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.mouth != null)
			{
				this.mouth = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.mouth)
				{
					this.mouth.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.beard != null)
			{
				this.beard = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.beard)
				{
					this.beard.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.eyebrows != null)
			{
				this.eyebrows = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.eyebrows)
				{
					this.eyebrows.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.top != null)
			{
				this.top = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.top)
				{
					this.top.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.bottom != null)
			{
				this.bottom = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.bottom)
				{
					this.bottom.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.shoes != null)
			{
				this.shoes = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.shoes)
				{
					this.shoes.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.glasses != null)
			{
				this.glasses = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.glasses)
				{
					this.glasses.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.necklaces != null)
			{
				this.necklaces = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.necklaces)
				{
					this.necklaces.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.dresses != null)
			{
				this.dresses = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.dresses)
				{
					this.dresses.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.overtop != null)
			{
				this.overtop = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.overtop)
				{
					this.overtop.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.hat != null)
			{
				this.hat = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.hat)
				{
					this.hat.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}

			if (avatarData.handbags != null)
			{
				this.handbags = new BetterDictionary<string, SortedAvatarComponent> ();

				foreach (KeyValuePair<string, AvatarComponent> component in avatarData.handbags)
				{
					this.handbags.Add (component.Key, new SortedAvatarComponent (component.Value));
				}
			}
		}
	}

	public class SortedAvatarBody
	{
		public BetterDictionary<string, string> colors;
		public string used;

		public SortedAvatarBody (AvatarBody body)
		{
			if (body == null)
			{
				return;
			}

			if (body.colors != null)
			{
				this.colors = new BetterDictionary<string, string> (body.colors);
			}

			this.used = body.used;
		}
	}

	public class SortedAvatarComponent
	{
		public BetterDictionary<string, string> colors;
		public BetterDictionary<string, string> prices;
		public BetterDictionary<string, string> purchased;
		public string shopFileName;
		public string filesPath;
		public string used;

		public SortedAvatarComponent (AvatarComponent avatarComponent)
		{
			if (avatarComponent == null)
			{
				return;
			}

			if (avatarComponent.colors != null)
			{
				this.colors = new BetterDictionary<string, string> (avatarComponent.colors);
			}

			if (avatarComponent.prices != null)
			{
				this.prices = new BetterDictionary<string, string> (avatarComponent.prices);
			}

			if (avatarComponent.purchased != null)
			{
				this.purchased = new BetterDictionary<string, string> (avatarComponent.purchased);
			}

			this.shopFileName = avatarComponent.shopFileName;
			this.filesPath = avatarComponent.filesPath;
			this.used = avatarComponent.used;
		}
	}

	public static AvatarCreator Instance;
	public Gender gender;
	public SpriteRenderer spritePrefab;
	public GameObject genderSelection;
	public GameObject avatarWheelUI;
	public AvailableComponents availableComponents;
	public GameObject buyMessage;
	public GameObject wouldYouLikeToBuyMsg;
	public Text buyMessageText;
	public GameObject errorMsg;
	public GameObject exitMessage;
	internal AvatarJson avatarJson;
	internal SortedAvatarData data;
	internal ViewVectors viewVectors;
	[SerializeField]
	private ComponentSetup faceSetup;
	[SerializeField]
	private ComponentSetup clothingSetup;
    [SerializeField]
    Text socialPointsAmount;
    [SerializeField]
    GameObject notEnoughBalance;
    [SerializeField]
    GameObject preview;
	[SerializeField]
	private GameObject avatarsavedMsg;
	[SerializeField]
	private Toggle maleToggle;
	[SerializeField]
	private Toggle femaleToggle;
	[SerializeField]
	private RectTransform previewMask;
	public GameObject pleaseWaitMsg;
	[SerializeField]
	Button[] controlButtons;
    [NonSerialized]
    internal string skinColor;
    [NonSerialized]
    internal string SelectedModelID;
	[SerializeField]
	private float animationDuration;

    public ColorButton currentItemColorBtn;

	private Model[] models;
	private int modelIconsLeft;
	private int selectedModelIndex;
	private float movingSpeed;
	private float scalingSpeed;

	private string typeName;
	public delegate void ItemOwned (string typeName);
	private ItemOwned caller;

	private void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		AvatarCurrentModel.Instance.Init ();
		SkinSetup.Instance.gameObject.SetActive (false);
		avatarWheelUI.SetActive (false);
		faceSetup.gameObject.SetActive (false);
		clothingSetup.gameObject.SetActive (false);
		buyMessage.SetActive (false);
		wouldYouLikeToBuyMsg.SetActive (false);
        notEnoughBalance.SetActive(false);

        Manager.Instance.GetBalance(a =>
        {
            if (string.IsNullOrEmpty(a.error))
            {
                if (socialPointsAmount)
                {
                    socialPointsAmount.text = a.balance + " SP";
                }
            }
        });

        preview.SetActive(false);
        avatarsavedMsg.SetActive(false);

		errorMsg.SetActive (false);
		pleaseWaitMsg.SetActive (false);

		animationDuration = Mathf.Clamp (animationDuration, 0.1f, animationDuration);

		exitMessage.SetActive (false);
	}

	public void SelectGender (string _gender)
	{
		switch (_gender)
		{
			case "Male":
				gender = Gender.Male;
                viewVectors = Manager.Instance.male;
				break;
			case "Female":
				gender = Gender.Female;
                viewVectors = Manager.Instance.female;
				break;
		}
		SetAvatarGender setGender = this.GetComponent<SetAvatarGender> ();
		setGender.gender = _gender;
		setGender.Execute (AvatarGenderSet);
	}

	private void AvatarGenderSet(SetAvatarGender obj)
	{
		JsonData modelsData = JsonMapper.ToObject (obj.result);

        if (Game.JsonDataContainsKey(modelsData, "models"))
        {
         models = new Model[modelsData ["models"].Count];

			for (int i = 0; i < modelsData ["models"].Count; i++)
			{
				models [i] = new Model ();
				models [i].id = (string)modelsData ["models"] [i] ["id"];
				models [i].url = (string)modelsData ["models"] [i] ["url"];
				models [i].icon = (string)modelsData ["models"] [i] ["icon"];
			}
        }

		if (models != null)
		{
			genderSelection.SetActive (false);
			GetModels ();
		}
		else
		{
			ShowErrorMessage();
		}
	}

	public void BackToGender ()
	{
		if (models != null && models.Length > 0)
		{
			AvatarWheel.Instance.ClearAvatars ();
			models = null;
		}

		AvatarWheel.Instance.gameObject.SetActive (false);
		AvatarWheel.Instance.StopCoroutine ("WheelUpdate");

		avatarWheelUI.SetActive (false);
		genderSelection.SetActive (true);
	}

	void GetModels ()
	{
		avatarWheelUI.SetActive (true);
		AvatarWheel.Instance.gameObject.SetActive (true);
		AvatarWheel.Instance.Init (models.Length);
		//wheel is still getting it's models do not allow user input
		WaitMessageStatus(true);
		modelIconsLeft = models.Length;

		for (int i = 0; i < models.Length && !errorMsg.activeSelf; i++)
		{
			StartCoroutine (GetSingleModel (models [i].url + models [i].icon, i));
		}
	}

	IEnumerator GetSingleModel (string url, int index)
	{
		WWW www = new WWW (url);
		models [index].sprite = Instantiate (spritePrefab);
		SpriteRenderer sprite = models [index].sprite;
		AvatarWheel.Instance.SetAvatar (index, models [index]);

		yield return www;

		if (string.IsNullOrEmpty (www.error) && www.texture != null)
		{
			if (sprite)
			{
				sprite.sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector3 (0.5f, 0.5f));
				sprite.gameObject.AddComponent<BoxCollider> ().isTrigger = true;
				Resources.UnloadUnusedAssets ();
			}
		}
		else
		{
			ShowErrorMessage ();
		}

		if (--modelIconsLeft == 0)
		{
			//all models have been downloaded allow user input
			WaitMessageStatus(false);
		}
	}

	public void SetModelIndex (int index)
	{
		selectedModelIndex = index;
		SelectedModelID = models [index].id;
	}

	public void SetSelectedModel ()
	{
		WaitMessageStatus(true);

		avatarWheelUI.SetActive (false);
		AvatarWheel.Instance.gameObject.SetActive (false);
		AvatarCurrentModel.Instance.Init ();
		SetAvatarModel setModel = this.GetComponent<SetAvatarModel> ();
		setModel.id = models [selectedModelIndex].id;
		setModel.gender = gender.ToString ();

		setModel.Execute ((obj ) => {

			if (string.IsNullOrEmpty(obj.error))
			{
				GetModelComponents(obj);
			}
			else
			{
				ShowErrorMessage ();
				BackToModelSelection ();
			}
		});
	}

	void GetModelComponents (SetAvatarModel obj)
	{
		avatarJson = JsonMapper.ToObject<AvatarJson> (obj.result);

		AvatarData tempData;

		if (Manager.Instance.highQualityModels)
		{
			tempData = avatarJson.model.dataHQ;
		}
		else
		{
			tempData = avatarJson.model.data;
		}

		availableComponents.beard = tempData.beard != null;
		availableComponents.body = tempData.body != null;
		availableComponents.bottom = tempData.bottom != null;
		availableComponents.dresses = tempData.dresses != null;
		availableComponents.eyebrows = tempData.eyebrows != null;
		availableComponents.eyes = tempData.eyes != null;
		availableComponents.glasses = tempData.glasses != null;
		availableComponents.hair = tempData.hair != null;
		availableComponents.handbags = tempData.handbags != null;
		availableComponents.hat = tempData.hat != null;
		availableComponents.mouth = tempData.mouth != null;
		availableComponents.necklaces = tempData.necklaces != null;
		availableComponents.nose = tempData.nose != null;
		availableComponents.overtop = tempData.overtop != null;
		availableComponents.shoes = tempData.shoes != null;
		availableComponents.top = tempData.top != null;


		tempData.beard = RemoveBadData (tempData.beard);
		tempData.bottom = RemoveBadData (tempData.bottom);
		tempData.dresses = RemoveBadData (tempData.dresses);
		tempData.eyebrows = RemoveBadData (tempData.eyebrows);
		tempData.eyes = RemoveBadData (tempData.eyes);
		tempData.glasses = RemoveBadData (tempData.glasses);
		tempData.hair = RemoveBadData (tempData.hair);
		tempData.handbags = RemoveBadData (tempData.handbags);
		tempData.hat = RemoveBadData (tempData.hat);
		tempData.mouth = RemoveBadData (tempData.mouth);
		tempData.necklaces = RemoveBadData (tempData.necklaces);
		tempData.nose = RemoveBadData (tempData.nose);
		tempData.overtop = RemoveBadData (tempData.overtop);
		tempData.shoes = RemoveBadData (tempData.shoes);
		tempData.top = RemoveBadData (tempData.top);

		data = new SortedAvatarData (tempData);

		data.beard = SortComponent (data.beard);
		data.bottom = SortComponent (data.bottom);
		data.dresses = SortComponent (data.dresses);
		data.eyebrows = SortComponent (data.eyebrows);
		data.eyes = SortComponent (data.eyes);
		data.glasses = SortComponent (data.glasses);
		data.hair = SortComponent (data.hair);
		data.handbags = SortComponent (data.handbags);
		data.hat = SortComponent (data.hat);
		data.mouth = SortComponent (data.mouth);
		data.necklaces = SortComponent (data.necklaces);
		data.nose = SortComponent (data.nose);
		data.overtop = SortComponent (data.overtop);
		data.shoes = SortComponent (data.shoes);
		data.top = SortComponent (data.top);

		faceSetup.Init ();
		clothingSetup.Init ();

        skinColor = data.body.colors[0].Key;
        AvatarCurrentModel.Instance.DownloadAvatarComponent(AvatarComponentType.body, string.Empty, skinColor, string.Empty, avatarJson.model.url + data.body.colors[0].Value, true, true);
		InitializeComponent (AvatarComponentType.bottom, data.bottom);
		InitializeComponent (AvatarComponentType.eyebrows, data.eyebrows);
		InitializeComponent (AvatarComponentType.eyes, data.eyes);
		InitializeComponent (AvatarComponentType.hair, data.hair);
		InitializeComponent (AvatarComponentType.mouth, data.mouth);
		InitializeComponent (AvatarComponentType.shoes, data.shoes);
		InitializeComponent (AvatarComponentType.top, data.top);

		SkinSetup.Instance.gameObject.SetActive (true);
		SkinSetup.Instance.SetSkinColors ();
	}

	public BetterDictionary<string, SortedAvatarComponent> SortComponent (BetterDictionary<string, SortedAvatarComponent> comp)
	{
		BetterDictionary<string, SortedAvatarComponent> returnData = null;
		if (comp != null)
		{
			returnData = new BetterDictionary<string, SortedAvatarComponent> ();

			BetterDictionary<string, SortedAvatarComponent> notPaidYet = new BetterDictionary<string, SortedAvatarComponent> ();
			BetterDictionary<string, SortedAvatarComponent> alreadyPaid = new BetterDictionary<string, SortedAvatarComponent> ();

			BetterDictionary<string, string> itemsToRemove = new BetterDictionary<string, string> ();

			foreach (KeyValuePair<string, SortedAvatarComponent> item in comp)
			{
				bool notPaidItem = false;
				bool alreadyPaidItem = false;


                if (item.Value.prices != null)
                {
                    if (item.Value.prices.Count != item.Value.colors.Count)
                    {
                        notPaidItem = true;

                        foreach (KeyValuePair<string, string> color in item.Value.colors)
                        {
                            bool isAllowed = false;
                            foreach (KeyValuePair<string, string> price in item.Value.prices)
                            {
                                if (price.Key.Equals(color.Key))
                                {
                                    isAllowed = true;
                                }
                            }

                            if (!isAllowed)
                            {
                                itemsToRemove.Add(color);
                            }
                        }

                        foreach (KeyValuePair<string, string> obj in itemsToRemove)
                        {
                            item.Value.colors.Remove(obj);
                        }
                    }

                    if (item.Value.purchased != null)
                    {
                        alreadyPaidItem = true;
                        foreach (KeyValuePair<string, string> color in item.Value.colors)
                        {
                            bool hasAlreadyPaid = false;
                            foreach (KeyValuePair<string, string> purchase in item.Value.purchased)
                            {
                                if (purchase.Key.Equals(color.Key))
                                {
                                    hasAlreadyPaid = true;
                                }
                            }

                            if (hasAlreadyPaid)
                            {
                                itemsToRemove.Add(color);
                            }
                        }

                        foreach (KeyValuePair<string, string> obj in itemsToRemove)
                        {
                            item.Value.colors.Remove(obj);
                        }
                    }

                    itemsToRemove.AddRange(item.Value.colors);
                }
                else
                {
                    notPaidItem = true;
                    itemsToRemove.AddRange(item.Value.colors);
                }

				item.Value.colors.Clear ();
				item.Value.colors.AddRange (itemsToRemove);
				itemsToRemove.Clear ();

				if (notPaidItem)
				{
					notPaidYet.Add (item);
				}
				else if (alreadyPaidItem)
				{
					alreadyPaid.Add (item);
				}
			}

			foreach (KeyValuePair<string, SortedAvatarComponent> item in notPaidYet)
			{
				comp.Remove (item);
			}

			foreach (KeyValuePair<string, SortedAvatarComponent> item in alreadyPaid)
			{
				comp.Remove (item);
			}

			returnData.AddRange (notPaidYet);
			returnData.AddRange (alreadyPaid);

			returnData.AddRange (comp);
		}

		return returnData;
	}

	public void InitializeComponent (AvatarComponentType type, BetterDictionary<string, SortedAvatarComponent> component)
	{
		if (component != null)
		{
			String path = component [0].Value.filesPath;
			String url = avatarJson.model.url + path + component [0].Value.colors [0].Value;
			AvatarCurrentModel.Instance.DownloadAvatarComponent (type, component [0].Key, component [0].Value.colors [0].Key, path, url, true, false);
		}
	}

	public Dictionary<string, AvatarComponent> RemoveBadData (Dictionary<string, AvatarComponent> comp)
	{
		Dictionary<string, AvatarComponent> dicComp = null;
		if (comp != null)
		{
			dicComp = new Dictionary<string, AvatarComponent> (comp);

			List<string> badKeys = new List<string> ();
			foreach (KeyValuePair<string, AvatarComponent> pair in dicComp)
			{
				if (pair.Value.colors == null || pair.Value.filesPath == null || pair.Value.shopFileName == null)
				{
					badKeys.Add (pair.Key);
				}
			}

			foreach (string key in badKeys)
			{
				dicComp.Remove (key);
			}

		}

		return dicComp;
	}

	public void BackToModelSelection ()
	{
		StopAllCoroutines ();
		AvatarCurrentModel.Instance.modelParent.gameObject.SetActive(false);
        SkinSetup.Instance.ClearColors();
		SkinSetup.Instance.gameObject.SetActive (false);
		avatarWheelUI.SetActive (true);
		AvatarWheel.Instance.gameObject.SetActive (true);
		AvatarWheel.Instance.StopCoroutine ("WheelUpdate");
		AvatarWheel.Instance.StartCoroutine ("WheelUpdate");
	}

	public void SwitchToFaceView ()
	{
        if (currentItemColorBtn && !currentItemColorBtn.owned)
        {
            ShowYouldYouLikeToBuyMsg();
        }
        else
        {
            SkinSetup.Instance.ClearColors();
            SkinSetup.Instance.gameObject.SetActive(false);
            clothingSetup.gameObject.SetActive(false);
            StartCoroutine("MoveModelToFaceView");
        }
	}

	IEnumerator MoveModelToFaceView ()
	{
		RectTransform t = AvatarCurrentModel.Instance.modelParent;
		Vector2 starting_LeftBottom = t.offsetMin;
		Vector2 starting_RightTop = t.offsetMax;
		float startingTime = Time.time;
		float timer = 0.0f;

		while (t.offsetMin != viewVectors.faceMin || t.offsetMax != viewVectors.faceMax && timer <= animationDuration)
		{
			yield return null;

			timer += Time.deltaTime;

			t.offsetMin = Vector2.Lerp (starting_LeftBottom, viewVectors.faceMin, (Time.time - startingTime) / animationDuration);

			t.offsetMax = Vector2.Lerp (starting_RightTop, viewVectors.faceMax, (Time.time - startingTime) / animationDuration);
		}

		faceSetup.gameObject.SetActive (true);
		clothingSetup.gameObject.SetActive (false);
		faceSetup.LoadTypeComponents (AvatarComponentType.eyes.ToString ());
	}

	public void BackToSkinView ()
	{
        if (currentItemColorBtn && !currentItemColorBtn.owned)
        {
            ShowYouldYouLikeToBuyMsg();
        }
        else
        {
    	    faceSetup.ClearColors();
		    faceSetup.ClearComponents();
		    faceSetup.gameObject.SetActive(false);
            StartCoroutine("MoveModelToSkinView");
        }
	}

	public IEnumerator MoveModelToSkinView ()
	{
		RectTransform t = AvatarCurrentModel.Instance.modelParent;
		Vector2 starting_LeftBottom = t.offsetMin;
		Vector2 starting_RightTop = t.offsetMax;
		float startingTime = Time.time;
		float timer = 0.0f;

		while (t.offsetMin != viewVectors.skinMin || t.offsetMax != viewVectors.skinMax && timer <= animationDuration)
		{
			yield return null;

			timer += Time.deltaTime;

			t.offsetMin = Vector2.Lerp (starting_LeftBottom, viewVectors.skinMin, (Time.time - startingTime) / animationDuration);

			t.offsetMax = Vector2.Lerp (starting_RightTop, viewVectors.skinMax, (Time.time - startingTime) / animationDuration);
		}

		SkinSetup.Instance.SetSkinColors ();
		SkinSetup.Instance.gameObject.SetActive (true);
	}

	public void SwithToClothingView ()
	{
        if (currentItemColorBtn && !currentItemColorBtn.owned)
        {
            ShowYouldYouLikeToBuyMsg();
        }
        else
        {
            faceSetup.ClearColors();
            faceSetup.ClearComponents();
            faceSetup.gameObject.SetActive(false);
            StartCoroutine("MoveModelToClothingView");
        }
	}

	IEnumerator MoveModelToClothingView ()
	{
		RectTransform t = AvatarCurrentModel.Instance.modelParent;
		Vector2 starting_LeftBottom = t.offsetMin;
		Vector2 starting_RightTop = t.offsetMax;
		float startingTime = Time.time;
		float timer = 0.0f;

		while (t.offsetMin != viewVectors.clothingMin || t.offsetMax != viewVectors.clothingMax && timer <= animationDuration)
		{
			yield return null;

			timer += Time.deltaTime;

			t.offsetMin = Vector2.Lerp (starting_LeftBottom, viewVectors.clothingMin, (Time.time - startingTime) / animationDuration);

			t.offsetMax = Vector2.Lerp (starting_RightTop, viewVectors.clothingMax, (Time.time - startingTime) / animationDuration);
		}

		faceSetup.gameObject.SetActive (false);
		clothingSetup.gameObject.SetActive (true);
		clothingSetup.LoadTypeComponents (AvatarComponentType.top.ToString ());
	}

	public void CheckIfCurrentItemOwned (string typeName, ItemOwned callerMethod)
	{
        if (currentItemColorBtn && !currentItemColorBtn.owned)
        {
            ShowYouldYouLikeToBuyMsg();
			caller = callerMethod;
			this.typeName = typeName;
        }
        else
        {
            callerMethod.Invoke(typeName);
        }
	}

	public void ShowBuyMessage ()
	{
        buyMessage.SetActive(true);           
        buyMessageText.text = "Do you want to buy this item for " + currentItemColorBtn.price + " SP";
        wouldYouLikeToBuyMsg.SetActive(false);

	}

    public void Buy()
    {
		Manager.Instance.GetBalance(a =>
       {
           if (string.IsNullOrEmpty(a.error))
           {
               socialPointsAmount.text = a.balance + " SP";
               AskRalvirelToBuySelectedItem();
           }
           else
           {
               ShowErrorMessage();
           }
       });
		WaitMessageStatus(true);
		buyMessage.SetActive (false);
    }

    void AskRalvirelToBuySelectedItem()
    {
        if (Manager.Instance.balance >= int.Parse(currentItemColorBtn.price))
        {
			PurchaseAvatarComponent comp = GetComponent<PurchaseAvatarComponent>();
			comp.Excecute(models[selectedModelIndex].id, currentItemColorBtn.avatarComponentType.ToString(), currentItemColorBtn.id, currentItemColorBtn.color, PurchaseDone);
        }
        else
        {
        	WaitMessageStatus(false);
        	notEnoughBalance.SetActive(true);
		}
    }

    void PurchaseDone (bool success, string error)
    {
		WaitMessageStatus(false);
        if (!string.IsNullOrEmpty(error))
        {
			ShowErrorMessage();
        }
        else
        {
			Debug.Log ("Purchase Successful");

            SortedAvatarComponent item = null;
            switch (currentItemColorBtn.avatarComponentType)
            {
                case AvatarComponentType.eyes:
					item = data.eyes.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.hair:
					item = data.hair.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.nose:
					item = data.nose.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.mouth:
					item = data.mouth.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.beard:
					item = data.beard.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.eyebrows:
					item = data.eyebrows.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.top:
					item = data.top.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.bottom:
					item = data.bottom.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.shoes:
					item = data.shoes.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.glasses:
					item = data.glasses.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.necklaces:
					item = data.necklaces.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.dresses:
					item = data.dresses.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.overtop:
					item = data.overtop.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.hat:
					item = data.hat.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
                case AvatarComponentType.handbags:
					item = data.handbags.GetItemByKey(currentItemColorBtn.id).Value;
                    break;
            }

			if (item.purchased == null)
			{
				item.purchased = new BetterDictionary<string, string>();
			}

            item.purchased.Add(new KeyValuePair<string, string>(currentItemColorBtn.color, currentItemColorBtn.price));

            currentItemColorBtn.owned = true;
            currentItemColorBtn.ownedCheckMark.SetActive(true);
            AvatarCurrentModel.Instance.RemoveAvatarComponent(currentItemColorBtn.avatarComponentType.ToString());
            currentItemColorBtn.Clicked();

			int result = int.Parse(socialPointsAmount.text.Substring(0, socialPointsAmount.text.Length - 3)) - int.Parse(currentItemColorBtn.price);
			socialPointsAmount.text = result.ToString() + " SP";
        }
    }

	public void CancelBuy ()
	{
		buyMessage.SetActive (false);
	}

	public void ShowYouldYouLikeToBuyMsg ()
	{
		wouldYouLikeToBuyMsg.SetActive (true);
	}

	public void CancelWouldLikeToBuy ()
	{
		wouldYouLikeToBuyMsg.SetActive (false);
	}

	public void AgreeToWouldLikeToBuyMsg ()
	{
		wouldYouLikeToBuyMsg.SetActive (false);
		AvatarCurrentModel.Instance.GetBackToOwnedComponent ();
        (faceSetup.gameObject.activeSelf ? faceSetup : clothingSetup).selectedComponentButton.UnselectButton();
		if (caller != null)
		{
			caller.Invoke (typeName);
			caller = null;
		}
		else
		{
        	GetRidOfNonPaidComponentToSwitchPage ();	
		}

	}

    public void NotEnoughBalanceOkay()
    {
        notEnoughBalance.SetActive(false);
    }


    public void  SwitchToPreview ()
	{
		if (currentItemColorBtn && !currentItemColorBtn.owned)
		{
			ShowYouldYouLikeToBuyMsg ();
		}
		else
		{
			preview.SetActive (true);
            clothingSetup.ClearColors();
			clothingSetup.ClearComponents ();
			clothingSetup.gameObject.SetActive (false);
			AvatarCurrentModel.Instance.modelParent.offsetMin = viewVectors.fullPreviewMin;
			AvatarCurrentModel.Instance.modelParent.offsetMax = viewVectors.fullPreviewMax;

			CreateModelParentFace ();
		}
	}

	public void CreateModelParentFace ()
	{
		AvatarCurrentModel.Instance.modelParentFace = Instantiate (AvatarCurrentModel.Instance.modelParent);
		AvatarCurrentModel.Instance.modelParentFace.transform.parent = previewMask;
		AvatarCurrentModel.Instance.modelParentFace.name = "Face Model";
		AvatarCurrentModel.Instance.modelParentFace.transform.localScale = Vector3.one;
		AvatarCurrentModel.Instance.modelParentFace.transform.localPosition = Vector3.zero;
        AvatarCurrentModel.Instance.modelParentFace.offsetMin = viewVectors.facePreviewMin;
        AvatarCurrentModel.Instance.modelParentFace.offsetMax = viewVectors.facePreviewMax;
	}

	public void BackToClothing ()
	{
		preview.SetActive (false);
		clothingSetup.gameObject.SetActive (true);
		clothingSetup.LoadTypeComponents (AvatarComponentType.top.ToString ());
		AvatarCurrentModel.Instance.modelParent.offsetMin = viewVectors.clothingMin;
		AvatarCurrentModel.Instance.modelParent.offsetMax = viewVectors.clothingMax;
		Destroy (AvatarCurrentModel.Instance.modelParentFace.gameObject);
	}

	void GetRidOfNonPaidComponentToSwitchPage ()
	{
		AvatarCurrentModel.Instance.GetBackToOwnedComponent ();
		currentItemColorBtn.UnselectButton ();
	}

	public void SaveCurrentAvatar ()
	{
		WaitMessageStatus(true);
		this.GetComponent<SaveAvatar>().Execute(WWW.EscapeURL(AvatarCurrentModel.Instance.avatarCurrentData.GetJsonData()), isSuccessful =>
		{
			WaitMessageStatus(false);
			if (isSuccessful)
			{
				avatarsavedMsg.SetActive(true);
			}
			else
			{
                ShowErrorMessage();
            } 
        });
	}

	public void AvatarSavedOk ()
	{
		Application.LoadLevel (Application.loadedLevel);
	}

	public void ErrorMsgOkay ()
	{
		errorMsg.SetActive (false);
	}

	public void WaitMessageStatus(bool active)
	{
		if (pleaseWaitMsg.activeSelf != active)
		{
			pleaseWaitMsg.SetActive(active);

			for (int i = 0; i < controlButtons.Length; i++)
			{
				controlButtons[i].interactable = !active;
			}
		}
	}


	public void ShowErrorMessage()
	{
		WaitMessageStatus(false);
		errorMsg.SetActive (true);
	}
    public void ExitMessageLogOut ()
    {
        PlayerPrefs.DeleteKey("Session");
        StopAllCoroutines();
        ComponentToggle.ResetToggles();
        ComponentTypeButton.ResetTypes();
		Application.LoadLevel ("LoginScene");
    }

    public void ExitMessageQuit ()
    {
        ComponentToggle.ResetToggles();
        ComponentTypeButton.ResetTypes();
		Application.Quit ();
    }

	public void ExitMessagecancel ()
	{
		exitMessage.SetActive(false);
	}

	public void BackToRalvirelMobile ()
	{
		WaitMessageStatus(true);

		#if UNITY_ANDROID

		AndroidNativeUtility.instance.OnPackageCheckResult += OnPackageCheckResult;
		AndroidNativeUtility.instance.CheckIsPackageInstalled("com.norrovio.yobsnmobilev1");

		#endif
	}
	#if UNITY_ANDROID
	void OnPackageCheckResult (AN_PackageCheckResult res)
	{
		WaitMessageStatus(false);

		AndroidNativeUtility.instance.OnPackageCheckResult -= OnPackageCheckResult;
		if (res.IsSucceeded)
		{
			AndroidNativeUtility.instance.RunPackage("com.norrovio.yobsnmobilev1");
		}
		else
		{
			//package is not installed, let's open store
			Application.OpenURL("market://details?id=com.norrovio.yobsnmobilev1");
		}
	}
	#endif

}
