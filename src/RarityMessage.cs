using UnityEngine;
using UnityEngine.UI;

public class RarityMessage : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Pops in over 0.5s after delay and out again 2s later.
	/// </summary>
	public void Show(RarityType rarity, float delay)
	{
		text.text = rarity.ToString();
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", delay));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", delay + 2.5f));
	}
}
