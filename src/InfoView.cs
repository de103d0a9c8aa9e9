using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The drawn item's name; one is made per capsule, and Close destroys it.
/// </summary>
public class InfoView : MonoBehaviour
{
	[SerializeField]
	private Text nameText;

	private void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	public void UpdateText(Item item)
	{
		nameText.text = item.Name;
	}

	public void Show()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f));
	}

	public void Close()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
		Destroy(gameObject, 0.5f);
	}
}
