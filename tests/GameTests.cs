/*
 * Plays the example scene under xUnit. Each test feeds comma-separated commands to Scene.Do, then
 * asserts on the captured console text and on the scene's items and objects. The captured text
 * holds both the sound log lines and the show printouts. Waits are fixed seconds that Engine.Run
 * turns into 1/30 s frames, so the asserts depend on how long the scripts' animations take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test plays the example's scene with the player's commands; one class, so they run one at a time.
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a fresh Scene whose constructor
	/// resets the engine.
	/// </summary>
	private readonly Scene scene = new Scene();

	private string Run(string commands)
	{
		StringWriter output = new StringWriter();
		// Redirects both Debug.Log and show to this writer; Run returns only what these commands
		// printed.
		Console.SetOut(output);
		// Pieces keep their leading space, as in " wait 1.5"; Do trims it.
		foreach (string command in commands.Split(','))
		{
			scene.Do(command);
		}
		return output.ToString();
	}

	private static int Count(string text, string pattern)
	{
		return Regex.Matches(text, pattern).Count;
	}

	[Fact]
	public void DrawingAnItemShowsItAndClosingCountsIt()
	{
		string shown = Run("device, wait 1.5, capsule, wait 1, capsule, wait 4, show");

		// Single throws unless exactly one item was drawn. The first turn is not a fifth turn, so
		// a real item comes out.
		Item item = scene.Items.Single(i => i.HaveQty == 1);
		Assert.True(item.IsFirstLook);
		Assert.Contains("ItemImage (0.0, 95.0, 0.0) scale (1.0, 1.0, 1.0) sprite Sprites/" + item.SpriteName + " alpha 1\n", shown);
		Assert.Contains("BaseImage (0.0, 95.0, 0.0) scale (1.0, 1.0, 1.0) sprite Sprites/Base" + (int)item.Rarity + " alpha 1\n", shown);
		Assert.Contains("NameText (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0) text " + item.Name + "\n", shown);
		Assert.Contains("RarityMessage (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0) text " + item.Rarity + "\n", shown);
		Assert.Contains("TurnLight (0.0, 95.0, 0.0) scale (1.0, 1.0, 1.0)\n", shown);
		// Show writes alpha 0.8 as "0.8", which confirms the smoke faded in while the item was
		// displayed.
		Assert.Contains("Smoke (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0) alpha 0.8\n", shown);
		Assert.Contains("TweetButton", shown);
		// Confetti must play for any rarity above CRare and stay off for CRare.
		Assert.Equal(item.Rarity != RarityType.CRare, GameObject.Find("ConfettiParticle").GetComponent<ParticleSystem>().isPlaying);

		shown = Run("capsule, wait 2, show");

		// After the close, one of the seven lineup items is owned, read at the machine's y of
		// -300.
		Assert.Contains("InfoText (0.0, -300.0, 0.0) scale (1.0, 1.0, 1.0) text 1/7\n", shown);
		Assert.Equal(1, GameManager.Instance.TotalPlayCount);
		Assert.DoesNotContain("TweetButton", shown);
		Assert.DoesNotContain("ItemImage", shown);
	}

	[Fact]
	public void TapsDuringAnAnimationTurnsWhileACapsuleShowsAndTapsAfterCloseDoNothing()
	{
		// Taps during the drop, the take and the shake, and a turn during the drop.
		string log = Run("device, wait 0.5, capsule, device, wait 1, capsule, wait 0.4, capsule, wait 1, capsule, wait 1, capsule, wait 4");

		// Only one capsule exists, because the second device tap came while IsShowCapsule was set
		// and was ignored.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Capsule)));
		Assert.Equal(1, Count(log, "se_fall"));
		Assert.Equal(1, Count(log, "se_take"));
		Assert.Equal(1, Count(log, "se_shake"));
		// Still 0, since this capsule has not been closed yet.
		Assert.Equal(0, GameManager.Instance.TotalPlayCount);

		log = Run("capsule, wait 0.5, capsule, wait 2, device");

		Assert.Equal(1, Count(log, "se_take"));
		Assert.Equal(1, GameManager.Instance.TotalPlayCount);
		Assert.Equal(1, Count(log, "se_fall"));
	}

	[Fact]
	public void EveryFifthTurnDropsTheAdCapsuleThatOpensEmptyAndShowsTheDialog()
	{
		// Four full rounds of turn, open and close bring turnCount to 4. The next turn gives 5 % 5
		// == 0, which drops the ad capsule.
		for (int i = 0; i < 4; i++)
		{
			Run("device, wait 1.5, capsule, wait 1, capsule, wait 4, capsule, wait 2");
		}
		Assert.Equal(4, GameManager.Instance.TotalPlayCount);

		string shown = Run("device, wait 1.5, capsule, wait 1, capsule, wait 2, show");

		// The ad turn draws no item, so the owned counts still sum to the four earlier draws.
		Assert.Equal(4, scene.Items.Sum(i => i.HaveQty));
		Assert.Contains("Dialog", shown);
		Assert.Contains("BaseImage (0.0, -300.0, 0.0) scale (1.0, 1.0, 1.0)\n", shown);
		Assert.DoesNotContain("NameText", shown);
		Assert.DoesNotContain("TweetButton", shown);

		shown = Run("wait 2, show, device");

		// The ad capsule is gone two seconds later. The device tap then drops a capsule again,
		// which shows the flag was cleared.
		Assert.DoesNotContain("Capsule", shown);
		Assert.Contains("sound se_fall", shown);
		Assert.Equal(4, GameManager.Instance.TotalPlayCount);
	}

	[Fact]
	public void TheCollectionShowsTheLineupInRowsOfThreeAndClosesWithItsCamera()
	{
		// Item 0 is owned twice; item 3 is owned once and still marked new.
		scene.Items[0].HaveQty = 2;
		scene.Items[3].HaveQty = 1;
		scene.Items[3].IsFirstLook = true;
		Camera camera = GameObject.Find("CollectionCamera").GetComponent<Camera>();
		Transform grid = GameObject.Find("Grid").transform;

		string shown = Run("collection, wait 1, show");

		Assert.True(camera.enabled);
		Assert.Contains("Collection (0.0, 0.0, 0.0)", shown);
		// Seven items plus two blank cells fill the last row of three. The blanks stay at scale 0,
		// so show lists only seven.
		Assert.Equal(9, grid.childCount);
		Assert.Equal(7, Count(shown, "\nCollectionItem "));
		Assert.Contains("sprite Sprites/tanuki alpha 1\n", shown);
		// These are the five unowned items, whose pictures are drawn at alpha 0.
		Assert.Equal(5, Count(shown, "ItemImage [^\n]* alpha 0\n"));
		Assert.Equal(1, Count(shown, "NewImage [^\n]* scale \\(0.3, 0.3, 0.3\\)"));

		shown = Run("close, wait 1, show");

		Assert.False(camera.enabled);
		// The closed panel sits at y 1136, the height given to the panel's sizeDelta.
		Assert.Contains("Collection (0.0, 1136.0, 0.0)", shown);

		Run("collection, wait 1");

		// Reopening still gives nine children, so the old cells were replaced rather than added
		// to.
		Assert.Equal(9, grid.childCount);
	}

	[Fact]
	public void AnOwnedCellZoomsAndLosesItsNewMarkWhileAnUnownedOneDoesNot()
	{
		scene.Items[0].HaveQty = 1;
		scene.Items[0].IsFirstLook = true;
		Transform zoomItem = GameObject.Find("ZoomView").transform.GetChild(0);

		// "zoom 2" picks item 1, which is unowned, so the zoom cell stays at scale 0.
		Run("collection, wait 1, zoom 2, wait 1");

		Assert.Equal(0, zoomItem.localScale.x);

		string shown = Run("zoom 1, wait 1, before, show");

		Assert.Equal(1, zoomItem.localScale.x);
		Assert.False(scene.Items[0].IsFirstLook);
		Assert.DoesNotContain("NewImage", shown);
		// The before picture loads as "Sprites/" plus SpriteName plus "_Before".
		Assert.Contains("sprite Sprites/tanuki_Before alpha 1\n", shown);

		shown = Run("after, show, closezoom, wait 0.5");

		Assert.DoesNotContain("_Before", shown);
		Assert.Equal(0, zoomItem.localScale.x);
	}

	[Fact]
	public void TheNewMarksPopAfterTheirDelayThenEaseDownOnceOrBackAndForthUntilClosed()
	{
		Run("device, wait 1.5, capsule, wait 1, capsule, wait 1.5, wait 2.4");
		Transform newPop = GameObject.Find("NewPop").transform;
		Transform newEffect = GameObject.Find("NewEffect").transform;
		Assert.Equal(0, newPop.localScale.x);
		Assert.Equal(0, newEffect.localScale.x);

		List<float> scales = new List<float>();
		// Samples one value per frame for 90 frames, which is 3 s.
		for (int i = 0; i < 90; i++)
		{
			Engine.Run(1 / 30f);
			scales.Add(newPop.localScale.x);
		}

		// The first frame at exactly 1, which a finished scale tween sets exactly.
		int popped = scales.IndexOf(1);
		Assert.InRange(popped, 1, 45);
		// After popping, the mark eases down to about 0.9. From half a second later on, it is back
		// at about full size.
		Assert.InRange(scales.Skip(popped).Min(), 0.89f, 0.91f);
		Assert.InRange(scales.Skip(popped + 15).Max(), 0.99f, 1);
		Assert.Equal(0.9, newEffect.localScale.x, 3);

		Run("capsule, wait 1.5");

		Assert.Equal(0, newPop.localScale.x);

		// Closed before the pop's ease-down was due.
		scene.Items.ForEach(i => i.HaveQty = 0);
		// Counts are reset so this draw is new again. The long last wait lets the closed capsule's
		// delayed tweens fall due.
		Run("device, wait 1.5, capsule, wait 1, capsule, wait 4, capsule, wait 5.2");

		Assert.Equal(0, newPop.localScale.x);
	}
}
