using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the collection's grid cells under itself.
/// </summary>
public class AddCollectionItem : MonoBehaviour
{
	[SerializeField]
	private CollectionItem itemObject;

	private List<CollectionItem> instances = new List<CollectionItem>();

	public void CreateInstance(Item item)
	{
		CreateInstance().Show(item.IsFirstLook, item);
	}

	/// <summary>
	/// A blank cell is never shown, so it stays at scale 0 and only fills the row.
	/// </summary>
	public CollectionItem CreateInstance()
	{
		CollectionItem instance = Instantiate(itemObject);
		instance.transform.SetParent(transform, false);
		instances.Add(instance);
		return instance;
	}

	public void DestroyInstance()
	{
		foreach (CollectionItem instance in instances)
		{
			Destroy(instance.gameObject);
		}
		instances.Clear();
	}
}
