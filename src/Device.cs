using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One capsule machine: each turn of its handle drops a capsule with a random item from its lineup,
/// and every adInterval-th turn the ad capsule.
/// </summary>
public class Device : MonoBehaviour
{
	[SerializeField]
	private List<Item> items = new List<Item>();
	[SerializeField]
	private Capsule capsuleObject;
	[SerializeField]
	private Transform capsuleParent;
	[SerializeField]
	private GameObject subCanvas;
	[SerializeField]
	private GameObject door;
	[SerializeField]
	private GameObject dialog;
	[SerializeField]
	private Text infoText;
	[SerializeField]
	private int adInterval = 5;

	private int turnCount;

	public List<Item> Items
	{
		get { return items; }
	}

	private void Start()
	{
		UpdateInfo();
	}

	public void OnClick()
	{
		// Capsule clears the flag once it closes or opens as the ad capsule.
		if (GameManager.Instance.IsShowCapsule)
		{
			return;
		}
		GameManager.Instance.IsShowCapsule = true;

		Capsule capsule = Instantiate(capsuleObject);
		capsule.transform.SetParent(capsuleParent, false);

		turnCount++;
		if (turnCount % adInterval == 0)
		{
			capsule.Show(this, subCanvas, door);
			return;
		}

		Item item = items[Random.Range(0, items.Count)];
		bool isNew = item.HaveQty == 0;
		item.HaveQty++;
		if (isNew)
		{
			item.IsFirstLook = true;
		}
		capsule.Show(this, isNew, item, subCanvas, door);
	}

	public void UpdateInfo()
	{
		infoText.text = items.FindAll(item => item.HaveQty > 0).Count + "/" + items.Count;
	}

	public void ShowDialog()
	{
		dialog.SetActive(true);
	}
}
