/*
 * Builds the whole scene in code. Engine.Reset first clears the engine's static world, then Make
 * creates each object and Add attaches components, using reflection to write their private
 * serialized fields. Inactive prefabs are wired into the scripts that copy them. A single 1/30 s
 * frame then awakes and starts the active scripts. After that, Do turns each command into one of
 * three things: a call on a script's tap handler, an Engine.Run for wait, or a printout of every
 * visible transform for show.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part and no more: builds the scene that a scene file would hold, sets the serialized
/// fields as Unity does, runs frames and hands typed taps to the scripts' own handlers.
/// </summary>
public class Scene
{
	/// <summary>
	/// Device receives this same list object as its items field, so the HaveQty and IsFirstLook
	/// values it changes on a draw are the ones tests read here. Field initializers run before the
	/// constructor body, so the list exists by the time Device is wired.
	/// </summary>
	public readonly List<Item> Items = new List<Item>
	{
		NewItem("Tanuki", "tanuki", RarityType.CRare),
		NewItem("Kappa", "kappa", RarityType.CRare),
		NewItem("Daruma", "daruma", RarityType.CRare),
		NewItem("Maneki Neko", "maneki_neko", RarityType.BRare),
		NewItem("Kitsune", "kitsune", RarityType.BRare),
		NewItem("Tengu", "tengu", RarityType.ARare),
		NewItem("Golden Dragon", "golden_dragon", RarityType.SRare),
	};

	private readonly Device device;
	private readonly CollectionButton collectionButton;
	/// <summary>
	/// Its children are the collection cells, in the order that "zoom n" counts them.
	/// </summary>
	private readonly Transform grid;
	/// <summary>
	/// This is the copy that sits under ZoomView; before, after and closezoom act on it, not on the
	/// grid cells.
	/// </summary>
	private readonly CollectionItem zoomItem;

	public Scene()
	{
		// Must come first. The engine's object, invoke and destroy lists are static, so without
		// this a new Scene, one per test, would still see the last scene's objects; the singletons
		// would also keep finding the old GameManager or CollectionManager.
		Engine.Reset();
		// Smoke starts fully transparent (alpha 0).
		Image smoke = Add<Image>(Make("Smoke"), "color", new Color(0, 0, 0, 0));
		GameObject subCanvas = Make("SubCanvas");
		GameObject door = Make("Door");
		// Inactive until GameManager.ShowTweetButton turns it on, so show lists it only while a
		// drawn item is displayed.
		GameObject tweetButton = Make("TweetButton", null, false);
		Add<AudioManager>(Make("AudioManager"));
		GameObject rarityMessage = Make("RarityMessage");
		Add<RarityMessage>(rarityMessage, "text", Add<Text>(rarityMessage));
		Add<ParticleSystem>(Make("ConfettiParticle"));
		Add<ZoomAnimation>(Make("NewPop"), "isLoop", true);

		// Prefabs are inactive: never awoken, updated or found, only copied.
		GameObject infoView = Make("InfoView", null, false);
		Add<InfoView>(infoView, "nameText", Add<Text>(Make("NameText", infoView)));
		GameObject newEffect = Make("NewEffect", null, false);
		Add<ZoomAnimation>(newEffect, "playOnStart", true);
		GameObject capsule = Make("Capsule", null, false);
		// Only objects made under the capsule are remapped to the copy's own parts by Instantiate.
		// NewEffect and InfoView are separate inactive roots, so every copied Capsule still points
		// at those two prefabs.
		Capsule capsulePrefab = Add<Capsule>(capsule, "upperBack", MakeImage("UpperBack", capsule), "upperFront", MakeImage("UpperFront", capsule),
			"bottomBack", MakeImage("BottomBack", capsule), "bottomFront", MakeImage("BottomFront", capsule),
			"itemImage", MakeImage("ItemImage", capsule), "baseImage", MakeImage("BaseImage", capsule),
			"turnLight", Add<TurnLight>(Make("TurnLight", capsule)), "lightParticle", Add<ParticleSystem>(Make("LightParticle", capsule)),
			"bottomBackSprites", Sprites("BottomBack"), "bottomFrontSprites", Sprites("BottomFront"),
			"newEffect", newEffect, "infoViewObject", infoView.transform);

		GameObject machine = Make("Device");
		// Every child placed at local 0 under the machine shows at world y -300, as InfoText and
		// the ad capsule's BaseImage do in the tests.
		machine.transform.localPosition = new Vector3(0, -300, 0);
		device = Add<Device>(machine, "items", Items, "capsuleObject", capsulePrefab, "capsuleParent", Make("Outlet", machine).transform,
			"subCanvas", subCanvas, "door", door, "dialog", Make("Dialog", machine, false), "infoText", Add<Text>(Make("InfoText", machine)));

		// Scale 0 keeps NewImage out of show's output until a cell scales it up for a new item.
		GameObject cell = Make("CollectionItem", null, false);
		Image newImage = MakeImage("NewImage", cell);
		newImage.transform.localScale = Vector3.zero;
		CollectionItem cellPrefab = Add<CollectionItem>(cell, "newImage", newImage, "itemImage", MakeImage("ItemImage", cell), "baseImage", MakeImage("BaseImage", cell));
		GameObject panel = Make("Collection");
		((RectTransform)panel.transform).sizeDelta = new Vector2(640, 1136);
		grid = Make("Grid", panel).transform;
		GameObject zoomView = Make("ZoomView", panel);
		// Instantiate activates the copy and awakes its scripts at once, so the zoom cell is live
		// before the first frame. Passing false to SetParent keeps its local position at zero
		// under ZoomView.
		zoomItem = Object.Instantiate(cellPrefab);
		zoomItem.transform.SetParent(zoomView.transform, false);
		// Starts disabled; the collection turns it on and GameManager.CloseCollection turns it
		// off.
		Camera camera = Add<Camera>(Make("CollectionCamera"), "enabled", false);
		Add<CollectionManager>(panel, "collectionCamera", camera, "addCollectionItem", Add<AddCollectionItem>(grid.gameObject, "itemObject", cellPrefab),
			"zoomView", Add<ZoomView>(zoomView, "collectionItem", zoomItem));
		GameObject button = Make("CollectionButton");
		collectionButton = Add<CollectionButton>(button, "scrollRectSnap", Add<ScrollRectSnap>(button));

		// The array holds one device, so SelectDeviceIndex must stay 0 for ShowCollection to find
		// it.
		Add<GameManager>(Make("GameManager"), "smoke", smoke, "baseSprites", Sprites("Base"), "tweetButton", tweetButton,
			"devices", new[] { device }, "collectionCamera", camera);
		// This one frame runs Awake, then Start, so Device.UpdateInfo writes "0/7" before any
		// command.
		Engine.Run(1 / 30f);
	}

	public void Do(string line)
	{
		// An empty line yields words[0] == "", which falls through to the unknown-command message.
		string[] words = line.Trim().Split(' ');
		switch (words[0])
		{
			case "device":
				device.OnClick();
				break;
			case "capsule":
				// The engine returns components in creation order and only from active objects.
				// The last match is therefore the newest copy, never the inactive prefab, and null
				// when no capsule exists, in which case the tap is ignored.
				Capsule capsule = (Capsule)Object.FindObjectsOfType(typeof(Capsule)).LastOrDefault();
				capsule?.OnClick();
				break;
			case "collection":
				collectionButton.OnClick();
				break;
			case "zoom":
				// Cells count from 1; a blank cell, at scale 0, can't be tapped.
				int index = int.Parse(words[1]) - 1;
				if (index >= 0 && index < grid.childCount && Visible(grid.GetChild(index)))
				{
					grid.GetChild(index).GetComponent<CollectionItem>().ZoomIn();
				}
				break;
			case "before":
			case "after":
				// "before" passes true, "after" passes false.
				zoomItem.ChangeImage(words[0] == "before");
				break;
			case "closezoom":
				zoomItem.CloseZoomView();
				break;
			case "close":
				CollectionManager.Instance.Close();
				break;
			case "wait":
				// The invariant culture reads "1.5" the same way in any locale. Run rounds seconds
				// × 30 to whole frames, so 1.5 gives 45 frames.
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				Show();
				break;
			default:
				System.Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	private static void Show()
	{
		foreach (Transform transform in Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(Visible))
		{
			// For example "Smoke (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0)", with world position and
			// local scale at one decimal.
			string line = transform.name + " " + transform.position + " scale " + transform.localScale;
			Image image = transform.GetComponent<Image>();
			if (image != null && image.enabled)
			{
				// The "0.##" format writes alpha 0.8 as "0.8" and 1 as "1". A disabled Image adds
				// nothing.
				line += (image.sprite == null ? "" : " sprite " + image.sprite.name) + " alpha " + image.color.a.ToString("0.##", CultureInfo.InvariantCulture);
			}
			Text text = transform.GetComponent<Text>();
			if (text != null)
			{
				line += " text " + text.text;
			}
			System.Console.WriteLine(line);
		}
	}

	private static bool Visible(Transform transform)
	{
		// A null transform stands for the point above the root, so the recursion ends as visible.
		// Any inactive object, or any zero x scale on the way up, hides the whole branch; only x
		// is checked.
		return transform == null || (transform.gameObject.activeSelf && transform.localScale.x != 0 && Visible(transform.parent));
	}

	private static Item NewItem(string name, string spriteName, RarityType rarity)
	{
		return new Item { Name = name, SpriteName = spriteName, Rarity = rarity };
	}

	private static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		GameObject gameObject = new GameObject(name);
		// With worldPositionStays false, the new object keeps localPosition zero under its parent.
		gameObject.transform.SetParent(parent?.transform, false);
		gameObject.SetActive(active);
		return gameObject;
	}

	private static Image MakeImage(string name, GameObject parent)
	{
		// The load path is "Sprites/" plus the object's name, so for example the ItemImage part
		// gets "Sprites/ItemImage".
		return Add<Image>(Make(name, parent), "sprite", Resources.Load<Sprite>("Sprites/" + name));
	}

	private static Sprite[] Sprites(string name)
	{
		// Loads four sprites, name0 to name3, for example Base0 to Base3. GetBaseSprite indexes
		// them by rarity.
		return Enumerable.Range(0, 4).Select(i => Resources.Load<Sprite>("Sprites/" + name + i)).ToArray();
	}

	// Sets the fields, private serialized ones too, from name and value pairs.
	private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
	{
		T component = gameObject.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
		{
			// Pairs run name, value, name, value. GetField on T finds T's own private fields but
			// not private fields of a base class. A name that T lacks makes GetField return null,
			// and the SetValue call then throws.
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
		}
		return component;
	}
}
