using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the host's scene on a prefs file of its own, clicks as the host does, and destroys the scene
// at the end, so that the Slot's static events keep no game of an earlier test.
public abstract class SceneTest : IDisposable
{
	protected SlotScene Scene;
	// The reels landed, and each win of a first round with the win text after it.
	protected List<int> Landed = new List<int>();
	protected List<SlotWinData> Wins = new List<SlotWinData>();
	protected List<int> WinTexts = new List<int>();
	readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	protected SlotManagerScript Game
	{
		get { return Scene.Manager; }
	}

	protected MiniGame2xMultipleScript DoubleUp
	{
		get { return Scene.MiniGame; }
	}

	// Builds the scene (again, on the same prefs file, for a later start) and gives it its first frame.
	protected void Start(int seed)
	{
		Scene?.Destroy();
		Slot.OnReelLand -= OnReelLand;
		Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
		ObscuredPrefs.FilePath = prefs;
		UnityEngine.Random.InitState(seed);
		Scene = new SlotScene();
		Slot.OnReelLand += OnReelLand;
		Slot.OnLineWinDisplayed += OnLineWinDisplayed;
		Engine.Update(0);
	}

	void OnReelLand(int reel)
	{
		Landed.Add(reel);
	}

	void OnLineWinDisplayed(SlotWinData win, bool isFirstLoop)
	{
		if (!isFirstLoop)
			return;
		Wins.Add(win);
		WinTexts.Add(int.Parse(Game.LastWinText.text));
	}

	public void Dispose()
	{
		Slot.OnReelLand -= OnReelLand;
		Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
		Scene?.Destroy();
		File.Delete(prefs);
	}

	protected string PrefsFile()
	{
		return File.ReadAllText(prefs);
	}

	protected void Click(string button)
	{
		Assert.True(Scene.Click(button), button + " can't be clicked");
	}

	protected bool Clickable(string button)
	{
		return SlotScene.CanClick(Scene.Buttons[button]);
	}

	protected void WaitUntil(Func<bool> condition, float seconds = 60)
	{
		for (int frame = 0; !condition(); frame++)
		{
			Assert.True(frame < seconds * 30, "waited " + seconds + " s in vain");
			Scene.Wait(1f / 30);
		}
	}

	// Spins and waits until the turn has ended and the spin button is back.
	protected void SpinTurn()
	{
		Click("Spin");
		WaitUntil(() => Game.slot.state != SlotState.spinning && Clickable("Spin"));
	}

	// After a won turn: starts the double-up game and waits until its four cards lie face down.
	protected void DealDoubleUp()
	{
		Click("Multiply2X");
		WaitUntil(() => DoubleUp.RightCardsInstantiate.Count == 4 && DoubleUp.RightCardsInstantiate.TrueForAll(c => c && c.name.StartsWith("Player card face down")));
	}

	// Gives the player's first card the deck's card number card, and picks it.
	protected void PickFirstCard(int card)
	{
		DoubleUp.RandCardIndex[1] = card;
		Assert.True(Scene.ClickCard(1));
	}

	protected AudioSource Source(int priority)
	{
		return Array.Find(Game.GetComponents<AudioSource>(), s => s.priority == priority);
	}
}
