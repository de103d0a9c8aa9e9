/*
 * Scene-wide singleton shared by the scripts. It holds the IsShowCapsule flag that blocks a second
 * turn while a capsule is out, the play count, the base sprite for each rarity and the tweet
 * button. It also opens the collection for the selected device. Closing waits 0.5 s through
 * Invoke, which finds CloseCollectionCamera by its name string.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MySingletonMonoBehaviour<GameManager>
{
	[SerializeField]
	private Image smoke;
	[SerializeField]
	private Sprite[] baseSprites = new Sprite[4];
	[SerializeField]
	private GameObject tweetButton;
	[SerializeField]
	private Device[] devices;
	[SerializeField]
	private Camera collectionCamera;

	public Image Smoke
	{
		get { return smoke; }
	}

	public bool IsShowCapsule { get; set; }

	public int SelectDeviceIndex { get; set; }

	public int TotalPlayCount { get; private set; }

	public void AddTotalPlayCount()
	{
		TotalPlayCount++;
	}

	public Sprite GetBaseSprite(RarityType rarity)
	{
		// SRare gives index 3, so baseSprites must hold at least four entries; fewer makes this
		// lookup throw.
		return baseSprites[(int)rarity];
	}

	public void ShowTweetButton()
	{
		tweetButton.SetActive(true);
	}

	public void CloseTweetButton()
	{
		tweetButton.SetActive(false);
	}

	public void ShowCollection()
	{
		CollectionManager.Instance.Show(devices[SelectDeviceIndex].Items);
	}

	public void CloseCollection()
	{
		// The panel slides out over 0.5s before its camera goes off.
		Invoke("CloseCollectionCamera", 0.5f);
	}

	private void CloseCollectionCamera()
	{
		collectionCamera.enabled = false;
	}
}
