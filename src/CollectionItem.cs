/*
 * Shows one collection cell; Awake hides it at zero scale until one of two Show overloads fills it
 * in. The grid overload shows the sprite only for owned items, plus a new badge while IsFirstLook
 * is set; Update hides that badge once the flag clears. The zoom overload also loads an "_Before"
 * sprite that ChangeImage swaps with the normal one, and it scales in with a bounce. Unowned items
 * keep a transparent image, and ZoomIn ignores them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionItem : MonoBehaviour
{
	// init
	[SerializeField]
	private Image newImage;
	[SerializeField]
	private Image itemImage;
	[SerializeField]
	private Image baseImage;

	// data
	private Item item;
	private Sprite itemSprite_Before;
	private Sprite itemSprite_After;
	private bool isFirstLook;

	private void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	private void Start()
	{
		
	}

	private void Update()
	{
		// The cached copy makes the badge hide once, on the first frame after the item's
		// IsFirstLook turns false.
		if (isFirstLook == true && item.IsFirstLook == false)
		{
			isFirstLook = false;
			newImage.transform.localScale = Vector3.zero;
		}
	}

	public void Show(bool isNew, Item item)
	{
		this.item = item;
		newImage.transform.localScale = Vector3.zero;

		if (item.HaveQty > 0)
		{
			itemImage.color = new Color(1, 1, 1, 1);

			itemImage.sprite = Resources.Load<Sprite>("Sprites/" + item.SpriteName);

			isFirstLook = item.IsFirstLook;
			if (isFirstLook == true)
			{
				newImage.transform.localScale = Vector3.one * 0.3f;
			}
		}
		else
		{
			itemImage.color = new Color(1, 1, 1, 0);
		}

		baseImage.sprite = GameManager.Instance.GetBaseSprite(item.Rarity);

		transform.localScale = Vector3.one;
	}

	public void Show(Item item)
	{
		this.item = item;

		if (item.HaveQty > 0)
		{
			itemImage.color = new Color(1, 1, 1, 1);

			itemSprite_After = Resources.Load<Sprite>("Sprites/" + item.SpriteName);
			itemSprite_Before = Resources.Load<Sprite>("Sprites/" + item.SpriteName + "_Before");

			itemImage.sprite = itemSprite_After;
		}
		else
		{
			itemImage.color = new Color(1, 1, 1, 0);
		}

		baseImage.sprite = GameManager.Instance.GetBaseSprite(item.Rarity);

		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easeType", "easeOutBack", "time", 1.0f));

		AudioManager.Instance.PlaySound("se_click");
	}

	public void ChangeImage(bool isOriginal)
	{
		if (isOriginal == true)
		{
			itemImage.sprite = itemSprite_Before;
		}
		else
		{
			itemImage.sprite = itemSprite_After;
		}
	}

	public void CloseZoomView()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easeType", "linear", "time", 0.3f));
		AudioManager.Instance.PlaySound("se_click");
	}

	public void ZoomIn()
	{
		if (item.HaveQty > 0)
		{
			// Hides the badge at once rather than waiting for Update to see IsFirstLook change.
			newImage.transform.localScale = Vector3.zero;

			CollectionManager.Instance.ShowZoomView(item);
		}
	}
}
