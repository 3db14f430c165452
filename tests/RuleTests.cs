using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : SceneTest
{
	// Seed 1: the first spin wins nothing. Seed 2: it wins one line of 5 with Nines (symbol 0), and the
	// double-up dealer draws the 9 of Hearts (deck number 30: rank 9, suit 2).
	const int NoWin = 1, OneWin = 2;

	[Fact]
	public void ATurnWithoutWinsGivesTheControlsBackWithoutDoubleUp()
	{
		Start(NoWin);
		SpinTurn();
		Assert.Empty(Wins);
		Assert.Equal("SPIN", Game.SpinButtonText.text);
		Assert.False(Clickable("Multiply2X"));
		Assert.True(Clickable("BetPerLinePlus"));
	}

	[Fact]
	public void TooFewCreditsLowerTheBetPerLineThenTheLinesAndNoCreditsSpinNothing()
	{
		Start(NoWin);
		for (int i = 0; i < 4; i++)
			Click("BetPerLinePlus");
		Game.Credits = 30;
		Click("Spin");
		Assert.Equal(new[] { "1", "20", "10" }, new[] { Game.BetPerLineText.text, Game.CountLinesText.text, Game.CreditsText.text });
		WaitUntil(() => Clickable("Spin"));

		Game.LastWin = 0;
		Click("Spin");
		Assert.Equal(new[] { "1", "10", "0" }, new[] { Game.BetPerLineText.text, Game.CountLinesText.text, Game.CreditsText.text });
		WaitUntil(() => Clickable("Spin"));

		Game.LastWin = 0;
		Game.Credits = 0;
		Click("Spin");
		Assert.Equal(10, Landed.Count);
		Assert.NotEqual(SlotState.spinning, Game.slot.state);
		Assert.Equal("0", Game.CreditsText.text);
	}

	[Fact]
	public void ABetPerLineStepPastTheCreditsFallsBackToOne()
	{
		Start(NoWin);
		for (int i = 0; i < 10; i++)
			Click("BetPerLinePlus");
		Assert.Equal("1000", Game.TotalBetText.text);
		Click("BetPerLinePlus");
		Assert.Equal(new[] { "1", "20" }, new[] { Game.BetPerLineText.text, Game.TotalBetText.text });
		Assert.Equal(0, Game.slot.refs.credits.betPerLineIndex);
	}

	[Theory]
	[InlineData(32, 10)] // 10 of Clubs: a higher rank wins
	[InlineData(31, 10)] // 9 of Spades: the same rank and a higher suit win
	[InlineData(30, 10)] // 9 of Hearts: the same card wins
	[InlineData(29, 0)] // 9 of Diamonds: the same rank and a lower suit lose
	[InlineData(27, 0)] // 8 of Spades: a lower rank loses
	public void ThePickedCardWinsOnAHigherRankOrOnTheSameRankWithAtLeastTheSuit(int card, int win)
	{
		Start(OneWin);
		SpinTurn();
		DealDoubleUp();
		Assert.Equal("9 of Hearts(Clone)", DoubleUp.SubCardLeftInstantiate.name);
		PickFirstCard(card);
		Scene.Wait(3);
		Assert.Equal(win, (int)Game.LastWin);
	}

	[Fact]
	public void TheNinthDoubleUpWinGoesIntoTheCreditsAtOnce()
	{
		Start(OneWin);
		SpinTurn();
		DealDoubleUp();
		DoubleUp.CurrentNumberIndex = 8;
		PickFirstCard(32);
		WaitUntil(() => Game.ShowedMiniGame == null);
		Assert.Equal(980 + 5 * 512, (int)Game.Credits);
		Assert.Equal("0", Game.LastWinText.text);
	}

	[Fact]
	public void CardWasPressedIgnoresAnObjectThatIsNoDealtCard()
	{
		Start(OneWin);
		SpinTurn();
		DealDoubleUp();
		DoubleUp.CardWasPressed(DoubleUp.SubCardLeftInstantiate);
		DoubleUp.CardWasPressed(null);
		Scene.Wait(3);
		Assert.Empty(DoubleUp.SecRightCardsInstantiate);
		Assert.Equal(MiniGame2xMultipleScript.EnumStateMiniGame.esmgNone, DoubleUp.StateMiniGame);
		Assert.Equal(5, (int)Game.LastWin);
	}

	[Fact]
	public void FreeGameMultipliersOfTheLinesBaseSymbolStack()
	{
		Start(OneWin);
		// Free games with the multiplier symbols Nine (2x), Seven (3x) and Nine again (4x).
		Game.WinSymbolIndex = 1;
		Game.WinRandSymbolIndexList.AddRange(new[] { 0, 7, 0 });
		for (int i = 0; i < 3; i++)
		{
			Game.WinRandSymbolList.Add(new GameObject("Multiplier symbol"));
			Game.WinRandSymbolAnimationList.Add(null);
		}
		SpinTurn();
		Assert.Equal(1000, (int)Game.Credits);
		Assert.Equal(0, Wins[0].setIndex);
		Assert.Equal(5 * 2 * 4, (int)Game.LastWin);
	}

	[Fact]
	public void BetSpinAndPayTableHandlersRefuseWhileAMiniGameIsShown()
	{
		Start(NoWin);
		Click("PayTable");
		GameObject payTable = Game.ShowedMiniGame;
		Game.PressLinePlusButton();
		Game.PressLineMinusButton();
		Game.PressBetPerLinePlusButton();
		Game.PressBetPerLineMinusButton();
		Game.PressAutoSpinButton();
		Game.PressStopButton();
		Game.PressStopAutoButton();
		Game.PressPayTableButton();
		Scene.Wait(3);
		Assert.Equal(new[] { "20", "1", "1000" }, new[] { Game.CountLinesText.text, Game.BetPerLineText.text, Game.CreditsText.text });
		Assert.Empty(Landed);
		Assert.Same(payTable, Game.ShowedMiniGame);
	}
}
