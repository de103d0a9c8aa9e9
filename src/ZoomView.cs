/*
 * Clears the item's first-look flag, then shows it in the zoom cell.
 */
using UnityEngine;

public class ZoomView : MonoBehaviour
{
	[SerializeField]
	private CollectionItem collectionItem;

	public void Show(Item item)
	{
		item.IsFirstLook = false;
		collectionItem.Show(item);
	}
}
