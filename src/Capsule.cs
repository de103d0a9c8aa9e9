/*
 * Animates a capsule prize on the UI, dropping it into place and then running the take, shake and
 * open or close steps on later clicks. The Show overload that takes an item stores its rarity and
 * sprites and builds an info panel. The Show overload without an item sets adFlag, so Shake leads
 * to Open2 instead of Open1. OnClick advances stepNo only while isActive is false, and the take,
 * shake and open steps clear isActive through a delayed EndAction. Open1, Close and Open2 also
 * drive shared scene objects found in Awake or reached through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class Capsule : MonoBehaviour
{
	/// <summary>
	/// True while a step's tweens run, so OnClick ignores clicks until EndAction clears it.
	/// </summary>
	private bool isActive;

	private bool isNew;
	/// <summary>
	/// Next click's step: 0 takes, 1 shakes, 2 closes; from 3 onward clicks do nothing.
	/// </summary>
	private int stepNo;

	private RarityType rarity;

	// init
	private Vector3 defaultPosition;

	[SerializeField]
	private Image upperBack;
	[SerializeField]
	private Image upperFront;
	[SerializeField]
	private Image bottomBack;
	[SerializeField]
	private Image bottomFront;
	[SerializeField]
	private Sprite[] bottomBackSprites = new Sprite[4];
	[SerializeField]
	private Sprite[] bottomFrontSprites = new Sprite[4];

	[SerializeField]
	private Image itemImage;
	[SerializeField]
	private Image baseImage;
	[SerializeField]
	private TurnLight turnLight;

	[SerializeField]
	private ParticleSystem lightParticle;
	private ParticleSystem confettiParticle;

	[SerializeField]
	private GameObject newEffect;
	private ZoomAnimation newPop;

	[SerializeField]
	private RectTransform infoViewObject;
	private RectTransform infoViewInstance;

	private GameObject subCanvas;
	private GameObject door;

	private RarityMessage rarityMessage;

	/// <summary>
	/// Captured in Awake; SetItemScaleValue multiplies it, so the tweened values act as scale
	/// factors of this size.
	/// </summary>
	private Vector2 itemDefaultSize;

	private Device device;

	/// <summary>
	/// Raises the capsule 150 units so Show can bounce it down to defaultPosition, and blacks out
	/// both images until SetCapsuleAlphaValue lightens them during Open1. The scene must contain
	/// the named objects when Awake runs.
	/// </summary>
	private void Awake()
	{
		isActive = false;

		defaultPosition = transform.localPosition;
		transform.localPosition = new Vector3(defaultPosition.x, defaultPosition.y + 150.0f, defaultPosition.z);

		itemImage.color = new Color(0, 0, 0, 1);
		baseImage.color = new Color(0, 0, 0, 1);

		rarityMessage = GameObject.Find("RarityMessage").GetComponent<RarityMessage>();
		confettiParticle = GameObject.Find("ConfettiParticle").GetComponent<ParticleSystem>();

		newPop = GameObject.Find("NewPop").GetComponent<ZoomAnimation>();

		itemDefaultSize = itemImage.rectTransform.rect.size;

		stepNo = 0;
	}

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}

	/// <summary>
	/// This variant sets no item, rarity or info panel and hides baseImage; its open step is Open2,
	/// which hands control to device.ShowDialog.
	/// </summary>
	public void Show(Device device, GameObject subCanvas, GameObject door)
	{
		adFlag = true;

		isActive = true;
		this.device = device;
		this.subCanvas = subCanvas;
		this.door = door;

		float time = 1.0f;

		// The int overload of Random.Range excludes the upper bound, so i runs from 0 to Length -
		// 1.
		int i = Random.Range(0, bottomBackSprites.Length);
		bottomBack.sprite = bottomBackSprites[i];
		bottomFront.sprite = bottomFrontSprites[i];

		// Bounces down over one second, and EndAction unlocks clicks at the same moment.
		iTween.MoveTo(gameObject, iTween.Hash("position", defaultPosition, "easeType", "easeOutBounce", "time", time, "isLocal", true));
		Invoke("EndAction", time);

		baseImage.enabled = false;

		MasterAudio.PlaySound("se_fall");
	}

	/// <summary>
	/// Chooses Open2 over Open1 in Shake; only the item-less Show sets it.
	/// </summary>
	private bool adFlag;

	public void Show(Device device, bool isNew, Item item, GameObject subCanvas, GameObject door)
	{
		adFlag = false;

		isActive = true;
		this.device = device;
		this.isNew = isNew;
		this.subCanvas = subCanvas;
		this.door = door;

		rarity = item.Rarity;

		float time = 1.0f;

		int i = Random.Range(0, bottomBackSprites.Length);
		bottomBack.sprite = bottomBackSprites[i];
		bottomFront.sprite = bottomFrontSprites[i];

		iTween.MoveTo(gameObject, iTween.Hash("position", defaultPosition, "easeType", "easeOutBounce", "time", time, "isLocal", true));
		Invoke("EndAction", time);

		itemImage.sprite = Resources.Load<Sprite>("Sprites/" + item.SpriteName);
		baseImage.sprite = GameManager.Instance.GetBaseSprite(rarity);

		MasterAudio.PlaySound("se_fall");


		// Open1 and Close both use this instance, so only the item overload of Show prepares the
		// capsule for them.
		infoViewInstance = Instantiate(infoViewObject);
		infoViewInstance.SetParent(subCanvas.transform, false);
		infoViewInstance.GetComponent<InfoView>().UpdateText(item);
	}













	/// <summary>
	/// With time 0.8, the door squashes to 10% height in 0.08s and springs back from 0.16s. From
	/// 0.08s the capsule moves to its grandparent's world position and grows to 2.5x over 0.72s,
	/// and clicks unlock at 0.8s.
	/// </summary>
	private void Take()
	{
		isActive = true;

		float time = 0.8f;
		float time1 = time * 0.1f;
		float time2 = time * 0.9f;
		float time3 = time * 0.1f;

		Vector3 v = transform.parent.parent.position;
		Vector3 v1 = new Vector3(1.0f, 0.1f, 1.0f);

		iTween.ScaleTo(door, iTween.Hash("scale", v1, "easeType", "linear", "time", time1));
		iTween.ScaleTo(door, iTween.Hash("scale", Vector3.one, "easeType", "linear", "time", time3, "delay", time1 * 2));
		iTween.MoveTo(gameObject, iTween.Hash("position", v, "easeType", "linear", "time", time2, "isLocal", false, "delay", time1));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 2.5f, "easeType", "linear", "time", time2, "delay", time1));
		Invoke("ChangeParent", time1);

		Invoke("EndAction", time);

		AudioManager.Instance.PlaySound("se_take");
	}

	/// <summary>
	/// Keeps the world position (true) so the running move tween is not thrown off, and becomes
	/// first sibling so it draws behind the other subCanvas children.
	/// </summary>
	private void ChangeParent()
	{
		transform.SetParent(subCanvas.transform, true);
		transform.SetAsFirstSibling();
	}

	/// <summary>
	/// The shake lasts 1.2s and the open step starts at 1.5s; isActive stays true until that step's
	/// EndAction.
	/// </summary>
	private void Shake()
	{
		isActive = true;

		AudioManager.Instance.PlaySound("se_shake");

		iTween.ShakePosition(gameObject, iTween.Hash("x", 0.4f, "y", 0.4f, "time", 1.2f));

		if (adFlag)
		{
			Invoke("Open2", 1.5f);
		}
		else
		{
			Invoke("Open1", 1.5f);
		}
	}

	/// <summary>
	/// With time 1.4, the shells split apart in 0.56s. The item grows from 1x to 3x starting at
	/// 0.7s, the smoke darkens from 0.7s, the shells fade from 1.4s while the item gains its
	/// colour, the fanfare plays at 1.12s and clicks unlock at 2.4s.
	/// </summary>
	private void Open1()
	{
		// Snaps to a fixed spot in the new parent, replacing wherever the take tween left it.
		gameObject.transform.localPosition = new Vector3(0.0f, 95.0f, 0.0f);

		float time = 1.4f;
		float soundDelay = time * 0.8f;
		float preShineTime = time * 0.6f;
		float shineTime = time * 0.5f;
		float fadeTime = time * 0.4f;

		Vector3 tempPos1 = new Vector3(0.0f, 512.0f, defaultPosition.z);
		Vector3 tempPos2 = new Vector3(0.0f, -512.0f, defaultPosition.z);

		iTween.MoveTo(upperBack.gameObject, iTween.Hash("position", tempPos1, "easeType", "linear", "time", fadeTime, "isLocal", true));
		iTween.MoveTo(upperFront.gameObject, iTween.Hash("position", tempPos1, "easeType", "linear", "time", fadeTime, "isLocal", true));
		iTween.MoveTo(bottomBack.gameObject, iTween.Hash("position", tempPos2, "easeType", "linear", "time", fadeTime, "isLocal", true));
		iTween.MoveTo(bottomFront.gameObject, iTween.Hash("position", tempPos2, "easeType", "linear", "time", fadeTime, "isLocal", true));

		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 3.0f, "time", fadeTime,
			"easeType", "easeOutBounce", "onupdate", "SetItemScaleValue", "delay", shineTime));

		infoViewInstance.GetComponent<InfoView>().Show();

		turnLight.Show(shineTime);

		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", preShineTime,
			"onupdate", "SetCapsuleAlphaValue", "delay", time));

		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", shineTime,
			"onupdate", "SetSmokeAlphaValue", "delay", shineTime));

		lightParticle.Play();

		// Confetti plays for every listed rarity except CRare.
		switch (rarity)
		{
			case RarityType.CRare:
				break;

			case RarityType.BRare:
				confettiParticle.Play();
				break;

			case RarityType.ARare:
				confettiParticle.Play();
				break;

			case RarityType.SRare:
				confettiParticle.Play();
				break;
		}

		// A new item also spawns newEffect at the capsule, shows the shared NewPop and plays
		// se_new with the fanfare's delay.
		if (isNew)
		{
			GameObject newPopInstance = Instantiate(newEffect);
			newPopInstance.transform.position = gameObject.transform.position;

			newPop.Show();

			MasterAudio.PlaySound("se_new", 1.0f, 1.0f, soundDelay);
		}

		rarityMessage.Show(rarity, shineTime);

		GameManager.Instance.ShowTweetButton();

		Invoke("EndAction", time + 1.0f);

		AudioManager.Instance.PlaySound("se_fanfare", soundDelay);
	}

	/// <summary>
	/// The shells split in 0.56s while the item image shrinks from 1x to 0 in 0.28s. The capsule
	/// then hands off to the device dialog and is destroyed at 2.5s.
	/// </summary>
	private void Open2()
	{
		float time = 1.4f;
		float preShineTime = time * 0.4f;
		float shineTime = time * 0.2f;

		Vector3 tempPos1 = new Vector3(0.0f, 512.0f, defaultPosition.z);
		Vector3 tempPos2 = new Vector3(0.0f, -512.0f, defaultPosition.z);

		iTween.MoveTo(upperBack.gameObject, iTween.Hash("position", tempPos1, "easeType", "linear", "time", preShineTime, "isLocal", true));
		iTween.MoveTo(upperFront.gameObject, iTween.Hash("position", tempPos1, "easeType", "linear", "time", preShineTime, "isLocal", true));
		iTween.MoveTo(bottomBack.gameObject, iTween.Hash("position", tempPos2, "easeType", "linear", "time", preShineTime, "isLocal", true));
		iTween.MoveTo(bottomFront.gameObject, iTween.Hash("position", tempPos2, "easeType", "linear", "time", preShineTime, "isLocal", true));

		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", shineTime,
			"easeType", "linear", "onupdate", "SetItemScaleValue"));

		Invoke("EndAction", time + 1.5f);

		GameManager.Instance.IsShowCapsule = false;

		device.ShowDialog();

		Destroy(gameObject, 2.5f);
	}

	/// <summary>
	/// Sets no EndAction; stepNo is already 3, so no later click does anything before the object is
	/// destroyed at 1.5s.
	/// </summary>
	private void Close()
	{
		isActive = true;

		float time = 1.0f;
		float turnLightTime = time * 0.2f;

		turnLight.Close();

		// The capsule shrinks to zero over 0.8s after a 0.2s wait for the turn light.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", time * 0.8f, "delay", turnLightTime));

		if (isNew)
		{
			newPop.Close();
		}

		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", time,
			"onupdate", "SetSmokeAlphaValue"));

		infoViewInstance.GetComponent<InfoView>().Close();

		// Shortening the lifetime lets live particles vanish before the particle object is
		// destroyed 0.2s later.
		lightParticle.startLifetime = 0.1f;
		lightParticle.Stop();

		Destroy(lightParticle.gameObject, 0.2f);

		confettiParticle.Stop();

		GameManager.Instance.IsShowCapsule = false;

		Destroy(gameObject, 1.5f);

		device.UpdateInfo();
		GameManager.Instance.AddTotalPlayCount();

		GameManager.Instance.CloseTweetButton();

		AudioManager.Instance.PlaySound("se_take");
	}

	/// <summary>
	/// stepNo is incremented before the step runs, so each step can run at most once.
	/// </summary>
	public void OnClick()
	{
		if (isActive == false)
		{
			if (stepNo == 0)
			{
				stepNo++;

				Take();
			}
			else if (stepNo == 1)
			{
				stepNo++;

				Shake();
			}
			else if (stepNo == 2)
			{
				stepNo++;

				Close();
			}
		}
	}

	/// <summary>
	/// Public and called by name through Invoke, so renaming it breaks every scheduled call.
	/// </summary>
	public void EndAction()
	{
		isActive = false;
	}

	/// <summary>
	/// Shells fade while the item turns from black to full colour; for example, value 0.25 gives
	/// shell alpha 0.25 and images tinted 0.75.
	/// </summary>
	private void SetCapsuleAlphaValue(float value)
	{
		float b = 1 - value;

		Color c = new Color(1, 1, 1, value);

		upperBack.color = c;
		upperFront.color = c;
		bottomBack.color = c;
		bottomFront.color = c;

		itemImage.color = new Color(b, b, b, 1);
		baseImage.color = new Color(b, b, b, 1);
	}

	/// <summary>
	/// Maps value 1 to alpha 0 and value 0 to alpha 0.8, so 0.5 gives 0.4: Open1's 1→0 tween
	/// darkens the smoke, and Close's 0→1 tween clears it.
	/// </summary>
	private void SetSmokeAlphaValue(float value)
	{
		float a = 0.8f - 0.8f * value;

		GameManager.Instance.Smoke.color = new Color(0, 0, 0, a);
	}

	/// <summary>
	/// Both images get the same size so the base stays matched to the item.
	/// </summary>
	private void SetItemScaleValue(float value)
	{
		itemImage.rectTransform.sizeDelta = itemDefaultSize * value;
		baseImage.rectTransform.sizeDelta = itemDefaultSize * value;
	}
}
