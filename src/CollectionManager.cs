/*
 * Runs a singleton collection panel that rests one panel height above its place and slides in and
 * out. Show rebuilds the grid from the item list, pads it with empty cells, enables the collection
 * camera and slides the panel to its local origin after a 0.5s delay. Close tells GameManager
 * first, then slides the panel back up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionManager : MySingletonMonoBehaviour<CollectionManager>
{
	[SerializeField]
	private Camera collectionCamera;

	[SerializeField]
	private AddCollectionItem addCollectionItem;
	[SerializeField]
	private ZoomView zoomView;

	/// <summary>
	/// A duplicate removes only this component, not its GameObject.
	/// </summary>
	public new void Awake()
	{
		if (this != Instance)
		{
			Destroy(this);
			return;
		}
	}

	private void Start()
	{
		Initialize();
	}

	private void Update()
	{
		
	}

	public void Initialize()
	{
		float height = gameObject.GetComponent<RectTransform>().rect.height;
		gameObject.transform.localPosition = new Vector3(0, height, 0);
	}

	public void Show(List<Item> items)
	{
		addCollectionItem.DestroyInstance();

		int count = 0;

		foreach (Item item in items)
		{
			addCollectionItem.CreateInstance(item);

			count++;
		}

		// Pads to a multiple of three: with 7 items, 7 % 3 = 1, so 2 empty cells are added for 9
		// in total; 6 items add none.
		if (count % 3 != 0)
		{
			for (int i = 0; i < 3 - (count % 3); i++)
			{
				addCollectionItem.CreateInstance();
			}
		}
		

		collectionCamera.enabled = true;

		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "easeType", "linear", "time", 0.5f, "isLocal", true, "delay", 0.5f));
	}

	public void Close()
	{
		GameManager.Instance.CloseCollection();

		AudioManager.Instance.PlaySound("se_enter");

		float height = gameObject.GetComponent<RectTransform>().rect.height;

		Vector3 v = new Vector3(0, height, 0);
		iTween.MoveTo(gameObject, iTween.Hash("position", v, "easeType", "linear", "time", 0.5f, "isLocal", true));
	}

	public void ShowZoomView(Item item)
	{
		zoomView.Show(item);
	}
}
