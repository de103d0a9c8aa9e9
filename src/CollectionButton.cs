/*
 * On click, resets GameManager's selected device index to 0, opens the collection and plays an
 * enter sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionButton : MonoBehaviour
{
	[SerializeField]
	private ScrollRectSnap scrollRectSnap;

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}

	public void OnClick()
	{
		GameManager.Instance.SelectDeviceIndex = 0;

		GameManager.Instance.ShowCollection();

		AudioManager.Instance.PlaySound("se_enter");
	}
}
