/*
 * Plays the slot scene through its buttons and checks what the player would see after each step:
 * texts, credits, button states, sounds and saved prefs. Each test calls Start with a seed that
 * fixes the reel outcome, then clicks, waits and asserts. Reel landings are observed through
 * Landed and through handlers on Slot.OnReelLand. Handlers added there, and the console writers
 * swapped in one test, are undone in finally blocks so a failing assert leaves nothing attached
 * for the next test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each job in shared/JOBS.md, played through the host's scene as a player would.
public class JobTests : SceneTest
{
	// Seed 8: the first spin wins five lines, 2 + 5 + 2 + 5 + 5. Seed 2: it wins one line of 5.
	const int FiveWins = 8, OneWin = 2;
	// Deck numbers of the double-up cards: rank (2..14) - 2, times 4, plus the suit.
	const int TenOfClubs = 32;

	[Fact]
	public void StartGivesFirstRunValuesThenReadsThePrefsBack()
	{
		Start(1);
		Assert.Equal(new[] { "1000", "20", "1", "20" }, new[] { Game.CreditsText.text, Game.CountLinesText.text, Game.BetPerLineText.text, Game.TotalBetText.text });
		Assert.False(Clickable("Multiply2X"));
		Assert.True(Source(133).isPlaying);

		Click("LineMinus");
		Click("BetPerLinePlus");
		Click("SoundOff");
		Click("Spin");
		// Starting again reloads the scene, so the values below can only come from the prefs saved
		// by the clicks above.
		Start(1);
		// Nineteen lines at a bet of 2 make 38, and 1000 - 38 leaves 962 after the one spin.
		Assert.Equal(new[] { "962", "19", "2", "38" }, new[] { Game.CreditsText.text, Game.CountLinesText.text, Game.BetPerLineText.text, Game.TotalBetText.text });
		Assert.True(Game.isSoundMute);
		Assert.False(Source(133).isPlaying);
	}

	[Fact]
	public void SpinTakesTheBetLandsTheReelsOneByOneAndPaysEachWin()
	{
		Start(FiveWins);
		Click("Spin");
		Assert.Equal(980, (int)Game.Credits);
		// Credits are saved as soon as the bet is taken, before any reel lands.
		Assert.Contains("Credits=980", PrefsFile());
		Assert.Equal(SlotState.spinning, Game.slot.state);
		Scene.Wait(1);
		Assert.Equal(new[] { 1 }, Landed);

		WaitUntil(() => Clickable("Spin"));
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Landed);
		// These are running totals of the five line wins 2, 5, 2, 5 and 5.
		Assert.Equal(new[] { 2, 7, 9, 14, 19 }, WinTexts);
		Assert.NotEmpty(Game.AnimationList);
		Assert.NotEmpty(Game.BackSymbolList);
		Assert.Equal("TAKE", Game.SpinButtonText.text);
		Assert.True(Clickable("Multiply2X"));
		Assert.True(Clickable("BetPerLinePlus"));
	}

	[Fact]
	public void StopLandsTheTurningReelsAtOnce()
	{
		Start(FiveWins);
		Click("Spin");
		Scene.Wait(1);
		Click("Stop");
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Landed);
		Assert.NotEqual(SlotState.spinning, Game.slot.state);
		WaitUntil(() => Clickable("Spin"));
		// Stopping the reels early still pays the same 19 as the full spin.
		Assert.Equal(19, (int)Game.LastWin);
	}

	[Fact]
	public void SpinWhileAWinWaitsTakesItWithoutSpinning()
	{
		Start(FiveWins);
		SpinTurn();
		Click("Spin");
		// Taking the win adds the 19 to the 980 left after the bet, giving 999.
		Assert.Equal(999, (int)Game.Credits);
		Assert.Equal("0", Game.LastWinText.text);
		Assert.Equal("SPIN", Game.SpinButtonText.text);
		Assert.Equal(5, Landed.Count);
		Assert.NotEqual(SlotState.spinning, Game.slot.state);
	}

	[Fact]
	public void AutoSpinSpinsOnBankingEachWinUntilStopped()
	{
		Start(FiveWins);
		int winAtSpinStart = 0;
		// Adds the pending win each time a spin's first reel lands, so the sum stays 0 only if
		// every win was banked before the next spin began.
		Action<int> firstReel = reel => winAtSpinStart += reel == 1 ? (int)Game.LastWin : 0;
		Slot.OnReelLand += firstReel;
		try
		{
			Click("AutoSpin");
			WaitUntil(() => Landed.Count >= 16);
		}
		finally
		{
			Slot.OnReelLand -= firstReel;
		}
		Assert.Equal(0, winAtSpinStart);
		// Index 4 is the fifth win text of the first spin, whose running total is 19.
		Assert.Equal(19, WinTexts[4]);

		Click("StopAutoSpin");
		// Waiting for 16 landings puts the test inside the fourth spin, and the stop lands its
		// remaining reels, for 4 * 5 = 20.
		Assert.Equal(20, Landed.Count);
		Assert.NotEqual(SlotState.spinning, Game.slot.state);
		Scene.Wait(20);
		// No further spin starts after the stop, even after a long wait.
		Assert.Equal(20, Landed.Count);
		Assert.True(Clickable("AutoSpin"));
		Assert.False(Game.StopAutoSpinButton.gameObject.activeSelf);
	}

	[Fact]
	public void LinesStepBetweenOneAndTwenty()
	{
		Start(1);
		Click("LineMinus");
		Assert.Equal(new[] { "19", "19" }, new[] { Game.CountLinesText.text, Game.TotalBetText.text });
		Click("LinePlus");
		Click("LinePlus");
		Assert.Equal(new[] { "20", "20" }, new[] { Game.CountLinesText.text, Game.TotalBetText.text });
		for (int i = 0; i < 25; i++)
			Click("LineMinus");
		Assert.Equal(new[] { "1", "1" }, new[] { Game.CountLinesText.text, Game.TotalBetText.text });
	}

	[Fact]
	public void BetPerLineStepsAlongTheBetTable()
	{
		Start(1);
		Click("BetPerLinePlus");
		Click("BetPerLinePlus");
		Assert.Equal(new[] { "3", "60" }, new[] { Game.BetPerLineText.text, Game.TotalBetText.text });
		Click("BetPerLineMinus");
		Assert.Equal(new[] { "2", "40" }, new[] { Game.BetPerLineText.text, Game.TotalBetText.text });
		Click("BetPerLineMinus");
		// The second press finds 1 already the lowest bet and leaves it there.
		Click("BetPerLineMinus");
		Assert.Equal(new[] { "1", "20" }, new[] { Game.BetPerLineText.text, Game.TotalBetText.text });
	}

	[Fact]
	public void MaxBetPlaysOneHundredOnTwentyLines()
	{
		Start(1);
		Click("LineMinus");
		Click("MaxBet");
		// Max bet also restores the line count lowered just before, giving 100 * 20 = 2000.
		Assert.Equal(new[] { "100", "20", "2000" }, new[] { Game.BetPerLineText.text, Game.CountLinesText.text, Game.TotalBetText.text });
		Assert.Equal(11, Game.slot.refs.credits.betPerLineIndex);
	}

	[Fact]
	public void PayTableShowsOnTheCanvasAndCloseGivesTheControlsBack()
	{
		Start(1);
		Click("PayTable");
		Assert.Same(Scene.Canvas.transform, Game.ShowedMiniGame.transform.parent);
		foreach (string button in new[] { "Spin", "AutoSpin", "MaxBet", "LinePlus", "BetPerLinePlus", "PayTable" })
			Assert.False(Clickable(button), button);

		Assert.True(Scene.Close());
		Assert.Null(Game.ShowedMiniGame);
		foreach (string button in new[] { "Spin", "AutoSpin", "MaxBet", "LinePlus", "BetPerLinePlus", "PayTable" })
			Assert.True(Clickable(button), button);
	}

	[Fact]
	public void DoubleUpDoublesAWonRoundAndALostRoundClearsTheWin()
	{
		Start(OneWin);
		SpinTurn();
		// A card tapped while the cards slide in, or again while they turn, starts no turn.
		Click("Multiply2X");
		WaitUntil(() => DoubleUp.RightCardsInstantiate.Count == 1);
		// This tap lands while the cards slide in, so no turn starts.
		DoubleUp.CardWasPressed(DoubleUp.RightCardsInstantiate[0]);
		Scene.Wait(3);
		Assert.Equal("9 of Hearts(Clone)", DoubleUp.SubCardLeftInstantiate.name);
		// The ten of clubs beats the nine shown, so the round is won.
		PickFirstCard(TenOfClubs);
		DoubleUp.CardWasPressed(DoubleUp.RightCardsInstantiate[1]);
		WaitUntil(() => Clickable("Collect"));
		Assert.Equal(4, DoubleUp.SecRightCardsInstantiate.Count);
		// The single win of 5 is doubled to 10.
		Assert.Equal(10, (int)Game.LastWin);
		Assert.Equal("TAKE", Game.SpinButtonText.text);

		DealDoubleUp();
		Assert.Equal(10, (int)Game.LastWin);
		PickFirstCard(0);
		WaitUntil(() => Game.ShowedMiniGame == null);
		Assert.Equal(0, (int)Game.LastWin);
		// The lost round leaves only the 1000 - 20 remaining after the bet.
		Assert.Equal(980, (int)Game.Credits);
		Assert.True(Clickable("Spin"));
	}

	[Fact]
	public void CollectBanksTheDoubledWinAndClosesTheGame()
	{
		Start(OneWin);
		SpinTurn();
		DealDoubleUp();
		PickFirstCard(TenOfClubs);
		WaitUntil(() => Clickable("Collect"));
		Click("Collect");
		// Collecting banks the doubled 10 on top of 980.
		Assert.Equal(990, (int)Game.Credits);
		Assert.Equal("0", Game.LastWinText.text);
		Assert.Null(Game.ShowedMiniGame);
		Assert.True(Clickable("Spin"));
		Assert.True(Clickable("MaxBet"));
	}

	[Fact]
	public void ThreeScattersStartFreeGamesThatTakeNoBetAndBankTheFeatureWin()
	{
		var log = new StringWriter();
		var errors = new StringWriter();
		TextWriter console = Console.Out, consoleErrors = Console.Error;
		Console.SetOut(log);
		Console.SetError(errors);
		try
		{
			// Seed 236: the first spin lands three scatters. The first multiplier pick stops on the
			// Seven, which has no free-game symbol here, and goes on to the Bonus.
			Start(236);
			Scene.Slot.symbolPrefabs[7].GetComponent<SlotSymbol>().WinSymbolPrefab = null;
			Click("Spin");
			WaitUntil(() => Game.ShowedFreeGameMenu != null);
			WaitUntil(() => Game.ShowedFreeGameMenu == null);
			Assert.Equal(20, Game.CountFreeGame);
			// The first multiplier pick lands on index 8, as the comment above describes, and the
			// other indexes are the later picks.
			Assert.Equal(new[] { 8, 1, 2 }, Game.WinRandSymbolIndexList);
			Assert.True(Game.Multiple4XText.gameObject.activeSelf);
			Assert.False(Game.TotalBetText.gameObject.activeSelf);

			int credits = Game.Credits;
			bool betTaken = false;
			// Set when credits have already dropped below their level at the start of the free
			// games by the time a spin's first reel lands, which would mean a bet was taken.
			Action<int> firstReel = reel => betTaken |= reel == 1 && Game.Credits < credits;
			Slot.OnReelLand += firstReel;
			try
			{
				Click("AutoSpin");
				WaitUntil(() => Game.ShowedFreeGameMenu != null, 1000);
			}
			finally
			{
				Slot.OnReelLand -= firstReel;
			}
			Assert.False(betTaken);
			Assert.Equal(-1, Game.WinSymbolIndex);
			MenuFreeGameScript menu = Game.ShowedFreeGameMenu.GetComponent<MenuFreeGameScript>();
			// The feature win shown must equal exactly what the free games added to credits.
			Assert.Equal("Feature Win " + (Game.Credits - credits), menu.Text2.text);
			Assert.Equal(0, (int)Game.LastWin);
			Assert.True(Game.TotalBetText.gameObject.activeSelf);
			Assert.True(Clickable("BetPerLinePlus"));
			Assert.Contains("interstitial asked for at WinFreeGame", log.ToString());
			// A highlight still waiting when the free games end neither throws nor stays behind.
			Scene.Wait(3);
			Assert.Empty(Game.WinRandSymbolAnimationList);
			Assert.Equal("", errors.ToString());

			// Free games that end without the ads manager give the controls back all the same.
			Game.CountFreeGame = 1;
			Game.WinSymbolIndex = 1;
			AdsSystem_Manager.Instance = null;
			Click("Spin");
			WaitUntil(() => Clickable("PayTable"));
			// Ending the free games resets the marked symbol to -1 on this path too.
			Assert.Equal(-1, Game.WinSymbolIndex);
			Assert.Equal("", errors.ToString());
		}
		finally
		{
			// The original writers are restored even on failure, so other tests write to the real
			// console.
			Console.SetOut(console);
			Console.SetError(consoleErrors);
		}
	}

	[Fact]
	public void SoundOffStopsTheSoundsAndSoundOnPlaysTheMusicAgain()
	{
		Start(1);
		Click("Spin");
		Assert.True(Source(128).isPlaying);
		Click("SoundOff");
		Assert.False(Source(128).isPlaying);
		Assert.False(Source(133).isPlaying);
		Assert.Contains("isSoundMute=1", PrefsFile());
		Click("SoundOn");
		Assert.True(Source(133).isPlaying);
		Assert.Contains("isSoundMute=0", PrefsFile());
	}

	[Fact]
	public void MenuStopsTheSpinAndAsksForTheMainMenu()
	{
		Start(1);
		Click("Spin");
		Scene.Wait(1);
		ManagerSingleton singleton = ManagerSingleton.Instance;
		Click("Menu");
		Assert.Equal(5, Landed.Count);
		Assert.True(singleton.IsBackFromGame);
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		// A destroyed Unity object converts to false, so this checks the game object was removed
		// with its scene.
		Assert.False(Game.gameObject);

		// A win still waiting is banked and saved before the scene is left.
		Start(FiveWins);
		SpinTurn();
		// The expected credits add the waiting win, which must be banked and saved before leaving.
		int credits = Game.Credits + Game.LastWin;
		Click("Menu");
		Start(FiveWins);
		Assert.Equal(credits, (int)Game.Credits);
	}
}
