/*
 * Acts as a color swatch button that remembers one part variant's id, path, color, price and
 * ownership. On click it marks itself as AvatarCreator's current color button, asks
 * AvatarCurrentModel to download that variant, and then runs the onClick callback.
 */
using UnityEngine;
using UnityEngine.UI;


public class ColorButton : MonoBehaviour
{
	public Image image;

	public string url;
	public AvatarComponentType avatarComponentType;
	public string id;
	public string path;
	public string color;

	public string price;
	public bool owned;
	
	public delegate void OnClick(ColorButton btn);
	public OnClick onClick;

	public GameObject arrow;
	public GameObject ownedCheckMark;




	/// <summary>
	/// The swatch is tinted from the hex color string. The owned check mark shows only for priced
	/// items, where price is compared as text with "0".
	/// </summary>
	public void Init(AvatarComponentType avatarComponentType, string id, string path, string color, string url, string price, bool owned, OnClick onClick)
	{
		this.url = url;

		image.color = Manager.HexToColor(color);

		this.avatarComponentType = avatarComponentType;
		this.id = id;
		this.path = path;
		this.color = color;
		this.price = price;
		this.owned = owned;
		
		this.onClick = onClick;

		arrow.gameObject.SetActive(false);
		
		if(!price.Equals("0"))
		{
			ownedCheckMark.SetActive(owned);
		}
		else
		{
			ownedCheckMark.SetActive(false);
		}
	}
	
	
	public void SetAsCurrentSelected()
	{
		SetArrow(true);

		AvatarCreator.Instance.currentItemColorBtn = this;
		
		if(onClick != null)
		{
			onClick(this);
		}
	}


	/// <summary>
	/// Ignored while AvatarCreator's error or please-wait message is active. FirstClick does the
	/// same steps without that guard, and SetAsCurrentSelected does them without the download.
	/// </summary>
	public void Clicked()
	{
		if(!AvatarCreator.Instance.errorMsg.activeSelf && !AvatarCreator.Instance.pleaseWaitMsg.activeSelf)
		{
			SetArrow(true);

			AvatarCreator.Instance.currentItemColorBtn = this;

			AvatarCurrentModel.Instance.DownloadAvatarComponent(avatarComponentType, id, color, path, url, owned, true);

			if(onClick != null)
			{
				onClick(this);
			}
		}
	}


	public void FirstClick()
	{
		SetArrow(true);
		AvatarCreator.Instance.currentItemColorBtn = this;

		AvatarCurrentModel.Instance.DownloadAvatarComponent(avatarComponentType, id, color, path, url, owned, true);

		if(onClick != null)
		{
			onClick(this);
		}
	}



	public void SetArrow(bool showArrow)
	{
		arrow.SetActive(showArrow);
	}



	public void UnselectButton()
	{
		SetArrow(false);
		AvatarCreator.Instance.currentItemColorBtn = null;
	}
}
