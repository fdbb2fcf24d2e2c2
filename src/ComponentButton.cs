/*
 * Acts as a part-selection button that loads its shop image from a URL and shows price, ownership
 * and selection state. Init is a coroutine that must be started with StartCoroutine: it resets the
 * button to its original sprite, downloads the image, and on failure shows AvatarCreator's error
 * message. Clicks set the selected sprite and pass the button to onClick.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


public class ComponentButton : MonoBehaviour
{
	public AvatarComponentType type;
	public string id;
	
	public Image selectionImage;
	public Image image;
	
	public delegate void OnClick(ComponentButton btn);
	public OnClick onClick;
	
	public GameObject priceObject;
	public Image paymentImage;

	public Sprite paidSprite;
	public Sprite trySprite;
	public Sprite buySprite;

	public Sprite selectedSprite;
	public Sprite unslecetedSprite;

	private bool owned;
	private string price;

	private Sprite originalSprite;


	void Start()
	{
		originalSprite = image.sprite;
	}

	
	public IEnumerator Init(AvatarComponentType type, 
	                        string id,
	                        string shopUrl,
	                        OnClick onClick)
	{
		image.sprite = originalSprite;
		selectionImage.sprite = unslecetedSprite;
		
		this.type = type;
		this.id = id;
		this.onClick = onClick;

		WWW www = new WWW(shopUrl);

		yield return www;


		if(string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			// The button may have been destroyed while the download was pending; Unity's object
			// null check skips the sprite assignment in that case.
			if(image)
			{
				image.sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector3(0.5f, 0.5f));

				// Asks Unity to free assets that are no longer referenced after the sprite swap.
				Resources.UnloadUnusedAssets();
			}
		}
		else
		{
			AvatarCreator.Instance.ShowErrorMessage();
		}
	}
	
	
	public void Clicked()
	{
		if(!AvatarCreator.Instance.errorMsg.activeSelf && !AvatarCreator.Instance.pleaseWaitMsg.activeSelf)
		{
			selectionImage.sprite = selectedSprite;

			if(onClick != null)
			{
				onClick(this);
			}
		}
	}


	public void FirstClick()
	{
		selectionImage.sprite = selectedSprite;

		if(onClick != null)
		{
			onClick(this);
		}
	}
	
	
	/// <summary>
	/// A price of exactly "0" hides the price tag and the payment badge. Otherwise the tag shows
	/// the price plus " SP", and the badge shows paid when owned and try when not.
	/// SetSelectedButtonStats differs only in showing buy instead of try.
	/// </summary>
	public void SetButtonStats(string price, bool owned)
	{
		this.price = price;
		this.owned = owned;
		
		if(!price.Equals("0"))
		{
			priceObject.SetActive(true);
			priceObject.GetComponentInChildren<Text>().text = price + " SP";

			paymentImage.gameObject.SetActive(true);

			if(owned)
			{
				paymentImage.sprite = paidSprite;
			}
			else
			{
				paymentImage.sprite = trySprite;
			}
		}
		else
		{
			priceObject.SetActive(false);

			paymentImage.gameObject.SetActive(false);
			paymentImage.sprite = paidSprite;
		}
	}


	public void SetSelectedButtonStats(string price, bool owned)
	{
		this.price = price;
		this.owned = owned;
		
		if(!price.Equals("0"))
		{
			priceObject.SetActive(true);
			priceObject.GetComponentInChildren<Text>().text = price + " SP";
			
			paymentImage.gameObject.SetActive(true);
			
			if(owned)
			{
				paymentImage.sprite = paidSprite;
			}
			else
			{
				paymentImage.sprite = buySprite;
			}
		}
		else
		{
			priceObject.SetActive(false);
			
			paymentImage.gameObject.SetActive(false);
			paymentImage.sprite = paidSprite;
		}
	}


	/// <summary>
	/// Returns an unowned priced item's badge from buy to try; price must already have been set by
	/// one of the stats methods.
	/// </summary>
	public void UnselectButton()
	{
		selectionImage.sprite = unslecetedSprite;

		if(!price.Equals("0"))
		{
			if(owned)
			{
				paymentImage.sprite = paidSprite;
			}
			else
			{
				paymentImage.sprite = trySprite;
			}
		}
	}
}
