// Builds in code what the game's Unity scene holds: the slot with its scripts and sound sources, the
// canvas with every text and button wired to its handler, and blank placeholder prefabs. It also clicks,
// moves the clock and reads the screen; the host and the tests both use it.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The constructor builds the whole scene at once; the public fields give direct reach to the
/// manager, the slot and each button by its name.
/// </summary>
public class SlotScene
{
	/// <summary>
	/// The order must match Slot's pay table and symbol weights, which are indexed by each prefab's
	/// position in symbolPrefabs; all three hold eleven entries.
	/// </summary>
	public static readonly string[] SymbolNames = { "Nine", "Ten", "Jack", "Queen", "King", "Ace", "Bell", "Seven", "Bonus", "Scatter", "Wild" };
	static readonly string[] Suits = { "Clubs", "Diamonds", "Hearts", "Spades" };
	static readonly string[] Ranks = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King", "Ace" };

	public GameObject Root, Canvas, Prefabs;
	public SlotManagerScript Manager;
	public Slot Slot;
	public Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
	/// <summary>
	/// Only texts on the canvas or one level below it, in creation order; Screen prints these.
	/// </summary>
	List<Text> texts = new List<Text>();

	public SlotScene()
	{
		// Prefabs is made inactive before anything is put under it, so the placeholders and their
		// scripts never awake; only copies made by Instantiate, whose root has no parent, come
		// alive.
		Prefabs = new GameObject("Prefabs");
		Prefabs.SetActive(false);
		Root = new GameObject("SlotScene");
		// Root is active, so these two scripts awake inside AddComponent, and their static
		// Instance fields are set before the scripts added after them awake.
		Child(Root, "ManagerSingleton").AddComponent<ManagerSingleton>();
		Child(Root, "AdsSystem_Manager").AddComponent<AdsSystem_Manager>();

		GameObject manager = Child(Root, "SlotManager");
		manager.tag = "SlotManager";
		// Slot awakes here but starts only at the first Engine.Update, where it draws its reels
		// from symbolPrefabs, so that list must be full before the first frame.
		Slot = manager.AddComponent<Slot>();
		for (int i = 0; i < SymbolNames.Length; i++)
			Slot.symbolPrefabs.Add(Symbol(i));
		// Sources and priorities pair up by index, so both arrays must keep the same length; each
		// clip is named for its role so the Sounds line shows it.
		string[] sources = { "spin", "symbol win", "bonus music", "background music", "second bonus music" };
		int[] priorities = { 128, 130, 131, 133, 134 };
		for (int i = 0; i < sources.Length; i++)
		{
			AudioSource source = manager.AddComponent<AudioSource>();
			source.priority = priorities[i];
			source.clip = Clip(sources[i]);
		}
		// Added after the slot and the sources, so they already exist when its Awake runs inside
		// this call; the fields set below are in place only from its Start on.
		Manager = manager.AddComponent<SlotManagerScript>();
		// Each public AudioClip field gets a placeholder named after the field itself, so a
		// playing sound shows which field it came from.
		foreach (FieldInfo field in typeof(SlotManagerScript).GetFields())
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(Manager, Clip(field.Name));

		Canvas = Child(Root, "Canvas");
		// Canvas must be set before the first NewText, which compares each parent with it and
		// reads Canvas.transform.
		Manager.Canvas = Canvas;
		Manager.CreditsText = NewText(Canvas, "Credits");
		Manager.CountLinesText = NewText(Canvas, "Lines");
		Manager.BetPerLineText = NewText(Canvas, "BetPerLine");
		Manager.TotalBetText = NewText(Canvas, "TotalBet");
		Manager.LastWinText = NewText(Canvas, "Win", "0");
		Manager.CurrentStatusText = NewText(Canvas, "Status");
		Manager.QtyFreeGameText = NewText(Canvas, "FreeGamesLeft");
		// A zero scale keeps this text off the screen listing, which skips texts whose x scale is
		// 0, until something scales it up.
		Manager.QtyFreeGameText.transform.localScale = new Vector3(0, 0, 0);
		Manager.Multiple2XText = NewText(Canvas, "Multiple2X", "2x");
		Manager.Multiple3XText = NewText(Canvas, "Multiple3X", "3x");
		Manager.Multiple4XText = NewText(Canvas, "Multiple4X", "4x");
		Manager.Multiple2XBackText = NewText(Canvas, "Multiple2XBack", "2x");
		Manager.Multiple3XBackText = NewText(Canvas, "Multiple3XBack", "3x");
		Manager.Multiple4XBackText = NewText(Canvas, "Multiple4XBack", "4x");
		// Inactive, these six texts stay off the screen listing until activated.
		foreach (Text text in new[] { Manager.Multiple2XText, Manager.Multiple3XText, Manager.Multiple4XText, Manager.Multiple2XBackText, Manager.Multiple3XBackText, Manager.Multiple4XBackText })
			text.gameObject.SetActive(false);

		Manager.SpinButton = NewButton("Spin", Manager.PressSpinButton);
		// A child of the Spin button, still listed because its parent sits directly on the canvas.
		Manager.SpinButtonText = NewText(Manager.SpinButton.gameObject, "SpinButton", "SPIN");
		Manager.StopButton = NewButton("Stop", Manager.PressStopButton);
		// Inactive at the start, so Click refuses it and the Buttons line leaves it out.
		Manager.StopButton.gameObject.SetActive(false);
		Manager.AutoSpinButton = NewButton("AutoSpin", Manager.PressAutoSpinButton);
		Manager.StopAutoSpinButton = NewButton("StopAutoSpin", Manager.PressStopAutoButton);
		Manager.LinePlusButton = NewButton("LinePlus", Manager.PressLinePlusButton);
		Manager.LineMinusButton = NewButton("LineMinus", Manager.PressLineMinusButton);
		Manager.BetPerLinePlusButton = NewButton("BetPerLinePlus", Manager.PressBetPerLinePlusButton);
		Manager.BetPerLineMinusButton = NewButton("BetPerLineMinus", Manager.PressBetPerLineMinusButton);
		Manager.MaxBetButton = NewButton("MaxBet", Manager.PressMaxBetButton);
		Manager.PayTableButton = NewButton("PayTable", Manager.PressPayTableButton);
		Manager.Multiply2XButton = NewButton("Multiply2X", Manager.Press2xButton);
		Manager.CollectButton = NewButton("Collect", Manager.PressCollectButton);
		Manager.CollectButton.interactable = false;
		Manager.SoundOnButton = NewButton("SoundOn", Manager.PressSoundOnButton);
		Manager.SoundOffButton = NewButton("SoundOff", Manager.PressSoundOffButton);
		Manager.GetCreditsButton = NewButton("GetCredits", Manager.PressGetCreditsButton);
		NewButton("Menu", Manager.PressMenuButton);

		Manager.BackgroundBonusImage = Child(Root, "BackgroundBonusImage");
		Manager.BackgroundBonusImage.AddComponent<Renderer>();
		Manager.BackgroundBonusRectImage = Child(Root, "BackgroundBonusRectImage");
		Manager.BackgroundBonusRectImage.AddComponent<Renderer>();

		// Each frame's ScoreText sits under the frame, so a copy of the frame refers to its own
		// copied text; none of these texts reaches the screen listing.
		Manager.WinBoxPrefab = new GameObject[21];
		Manager.WinFrameSmallPrefab = new GameObject[21];
		for (int i = 0; i < 21; i++)
		{
			Manager.WinBoxPrefab[i] = Blank("Win box " + (i + 1));
			Manager.WinFrameSmallPrefab[i] = Blank("Win frame " + (i + 1));
			Manager.WinFrameSmallPrefab[i].AddComponent<WimFrameSmallScript>().ScoreText = NewText(Manager.WinFrameSmallPrefab[i], "Score");
		}
		Manager.BackFramePoints = new GameObject[20];
		for (int i = 0; i < 20; i++)
			Manager.BackFramePoints[i] = Blank("Back frame reel " + (i / 4 + 1) + " row " + (i % 4 + 1));
		Manager.BonusGameStarAnimPrefab = Blank("Free game star animation");
		Manager.PayTablePrefab = Blank("Pay table");
		Manager.MenuFreeGamePrefab = Blank("Free game menu");
		// The menu's two texts are its children, so each shown copy refers to its own texts;
		// Screen reads them through the shown copy.
		MenuFreeGameScript menu = Manager.MenuFreeGamePrefab.AddComponent<MenuFreeGameScript>();
		menu.Text1 = NewText(Manager.MenuFreeGamePrefab, "MenuText1");
		menu.Text2 = NewText(Manager.MenuFreeGamePrefab, "MenuText2");
		Manager.MultipleGamePrefab = DoubleUpGame();
	}

	GameObject DoubleUpGame()
	{
		GameObject game = Blank("Double-up game");
		MiniGame2xMultipleScript mini = game.AddComponent<MiniGame2xMultipleScript>();
		mini.QueenAnimationPrefab = Blank("Queen animation");
		mini.FanAnimationPrefab = Blank("Fan animation");
		// Spawn and number points are children of the game, placed along x, so each copy of the
		// game carries its own points and the script's fields point at them.
		mini.RightCardStartSpawnPoint = Child(game, "Right card start", 0.5f);
		mini.RightCardEndSpawnPoint = Child(game, "Right card end", 4.5f);
		mini.LeftCardStartSpawnPoint = Child(game, "Left card start", -6f);
		mini.LeftCardEndSpawnPoint = Child(game, "Left card end", -3f);
		mini.AnimRiskRightCardGoPrefab = Blank("Player card going");
		mini.AnimRiskRightCardTurnBackPrefab = Blank("Player card face down");
		mini.AnimRiskRightCardTurnToFrontPrefab = Blank("Player card turning");
		mini.AnimRiskRightCardWinPrefab = Blank("Player card won");
		mini.AnimRiskRightCardTurnToGoPrefab = Blank("Player card turning away");
		mini.AnimRiskLeftCardGoPrefab = Blank("Dealer card going");
		mini.AnimRiskLeftCardTurnPrefab = Blank("Dealer card turning");
		mini.AnimRiskLeftCardTurnToGoPrefab = Blank("Dealer card turning away");
		mini.AnimRiskLeftCardWinPrefab = Blank("Dealer card won");
		mini.CardPrefabs = new GameObject[Ranks.Length * Suits.Length];
		for (int i = 0; i < mini.CardPrefabs.Length; i++)
		{
			// Cards run rank by rank, four suits each: i = 0 is 2 of Clubs with weight 2 and
			// sub-weight 0; i = 51 is Ace of Spades with weight 51 / 4 + 2 = 14 and sub-weight 3.
			mini.CardPrefabs[i] = Blank(Ranks[i / 4] + " of " + Suits[i % 4]);
			CardScript card = mini.CardPrefabs[i].AddComponent<CardScript>();
			card.WeightCard = i / 4 + 2;
			card.SubWeightCard = i % 4;
		}
		mini.NumberPoints = new GameObject[9];
		mini.NumberPrefabs = new GameObject[9];
		mini.NumberDisabledPrefabs = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			mini.NumberPoints[i] = Child(game, "Number point " + (i + 1), i);
			mini.NumberPrefabs[i] = Blank("Number " + (i + 1));
			mini.NumberDisabledPrefabs[i] = Blank("Number " + (i + 1) + " off");
		}
		mini.SoundCardsGo = Clip("cards go");
		mini.SoundWinner = Clip("winner");
		mini.SoundLoser = Clip("loser");
		return game;
	}

	GameObject Symbol(int index)
	{
		string name = SymbolNames[index];
		GameObject prefab = Blank(name);
		SlotSymbol symbol = prefab.AddComponent<SlotSymbol>();
		symbol.AnimSmallSymbolPrefab = Animation(name + " animation", 0.8f);
		symbol.WinSymbolPrefab = Blank(name + " free game symbol");
		// One clip serves all four run lengths.
		symbol.SoundWin2 = symbol.SoundWin3 = symbol.SoundWin4 = symbol.SoundWin5 = Clip(name + " win");
		// The bonus, scatter and wild roles come from the names, so renaming an entry of
		// SymbolNames moves or drops that role.
		symbol.UseUpAnimation = name == "Bonus";
		if (symbol.UseUpAnimation)
		{
			symbol.UpAnim1Prefab = Animation(name + " up animation 1", 1f);
			symbol.UpAnim2Prefab = Animation(name + " up animation 2", 1f);
			symbol.UpAnim3Prefab = Animation(name + " up animation 3", 1f);
			symbol.UpAnim4Prefab = Animation(name + " up animation 4", 1f);
		}
		symbol.IsScatterSymbol = name == "Scatter";
		symbol.IsWildSymbol = name == "Wild";
		if (symbol.IsWildSymbol)
			symbol.AnimLargeSymbolPrefab = Animation(name + " large animation", 1.2f);
		return prefab;
	}

	GameObject Animation(string name, float length)
	{
		GameObject prefab = Blank(name);
		prefab.AddComponent<AnimLengthScript>().AnimLength = length;
		return prefab;
	}

	// A blank placeholder prefab: an object with a Renderer, named for what it would show.
	GameObject Blank(string name)
	{
		GameObject prefab = Child(Prefabs, name);
		prefab.AddComponent<Renderer>();
		return prefab;
	}

	static GameObject Child(GameObject parent, string name, float x = 0)
	{
		var child = new GameObject(name);
		// With worldPositionStays false, the local position set next is kept as given, relative to
		// the parent.
		child.transform.SetParent(parent.transform, false);
		child.transform.localPosition = new Vector3(x, 0);
		return child;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	Text NewText(GameObject parent, string name, string value = "")
	{
		// RectTransform is asked for because Text.rectTransform casts transform to it and would
		// throw on a plain Transform.
		var gameObject = new GameObject(name, typeof(RectTransform));
		gameObject.transform.SetParent(parent.transform, false);
		Text text = gameObject.AddComponent<Text>();
		text.text = value;
		// Texts inside prefabs, and so in their copies, fail this test and never reach Screen.
		if (parent == Canvas || parent.transform.parent == Canvas.transform)
			texts.Add(text);
		return text;
	}

	Button NewButton(string name, UnityAction handler)
	{
		var gameObject = new GameObject(name, typeof(RectTransform));
		gameObject.transform.SetParent(Canvas.transform, false);
		Button button = gameObject.AddComponent<Button>();
		button.onClick.AddListener(handler);
		Buttons[name] = button;
		return button;
	}

	public MiniGame2xMultipleScript MiniGame
	{
		// ShowedMiniGame holds either the pay table or the double-up game; this gives the
		// double-up script, or null when the pay table, nothing or a destroyed object is shown.
		get { return Manager.ShowedMiniGame ? Manager.ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>() : null; }
	}

	// A button is clickable while it is shown, interactable and on the canvas (half of it is 640 wide).
	public static bool CanClick(Button button)
	{
		return button.gameObject.activeInHierarchy && button.interactable && Math.Abs(button.transform.localPosition.x) <= 640;
	}

	public bool Click(string name)
	{
		// An unknown name gives false, as does a button that is hidden, disabled or off the
		// canvas; the host then reports that nothing changed.
		if (!Buttons.TryGetValue(name, out Button button) || !CanClick(button))
			return false;
		button.onClick.Invoke();
		return true;
	}

	// Clicks face-down card number (1..4) of the double-up game.
	public bool ClickCard(int number)
	{
		MiniGame2xMultipleScript mini = MiniGame;
		// Card N maps to index N - 1; with no double-up shown, or N outside the dealt cards,
		// nothing happens.
		if (mini == null || number < 1 || number > mini.RightCardsInstantiate.Count)
			return false;
		GameObject card = mini.RightCardsInstantiate[number - 1];
		// Only a card still face down can be picked: copies are named after their prefab plus
		// (Clone), so the name prefix tells which placeholder the card came from.
		if (!card || !card.name.StartsWith(mini.AnimRiskRightCardTurnBackPrefab.name))
			return false;
		mini.CardWasPressed(card);
		return true;
	}

	// Closes the pay table, as its close button does.
	public bool Close()
	{
		// Something shown that is not the double-up is the pay table; with nothing shown or the
		// double-up shown, Close does nothing.
		if (!Manager.ShowedMiniGame || MiniGame != null)
			return false;
		Manager.HideCurrentMiniGame();
		return true;
	}

	public void Wait(float seconds)
	{
		// Runs whole frames of 1/30 s: a wait of 0.8 gives 24 frames, and a wait under 1/60 s
		// rounds to none, so nothing moves.
		for (int i = 0; i < Math.Round(seconds * 30); i++)
			Engine.Update(1f / 30);
	}

	public void Destroy()
	{
		// Unloads each root object, Prefabs included, and drops pending coroutines, Start calls
		// and timed destroys; the clock and frame count go on from where they were.
		Engine.UnloadScene();
	}

	static string Name(GameObject gameObject)
	{
		// Only the root of a copy carries (Clone); stripping it shows the placeholder's name.
		return gameObject.name.Replace("(Clone)", "");
	}

	public string Screen()
	{
		var screen = new StringBuilder();
		foreach (Text text in texts)
			if (text.gameObject.activeInHierarchy && text.transform.localScale.x != 0)
				screen.Append(text.gameObject.name + ": " + text.text + "  ");
		screen.AppendLine();
		// Rows 2 to 5 are the visible ones; the reels are filled only by Slot.Start, so calling
		// this before the first Engine.Update throws.
		for (int row = 2; row < 6; row++)
		{
			screen.Append("  |");
			foreach (SlotReel reel in Slot.reels)
				screen.Append(" " + Name(reel.symbols[row]).PadRight(8));
			screen.AppendLine("|");
		}
		screen.Append("Buttons:");
		foreach (KeyValuePair<string, Button> button in Buttons)
			if (CanClick(button.Value))
				screen.Append(" " + button.Key);
		screen.AppendLine();
		MiniGame2xMultipleScript mini = MiniGame;
		if (Manager.ShowedMiniGame && mini == null)
			screen.AppendLine("Pay table shown (Close)");
		if (mini != null)
		{
			screen.Append("Double-up: dealer " + (mini.SubCardLeftInstantiate ? Name(mini.SubCardLeftInstantiate) : "-") + "; yours:");
			for (int i = 0; i < mini.RightCardsInstantiate.Count; i++)
			{
				GameObject card = i < mini.SecRightCardsInstantiate.Count ? mini.SecRightCardsInstantiate[i] : null;
				// A player card is named only when its turned copy exists and has a y rotation of
				// exactly 0; otherwise the line shows Card N, the command that clicks it.
				screen.Append(card && card.transform.localRotation.eulerAngles.y == 0 ? " " + Name(card) + "," : " Card " + (i + 1) + ",");
			}
			screen.AppendLine();
		}
		if (Manager.ShowedFreeGameMenu)
		{
			MenuFreeGameScript menu = Manager.ShowedFreeGameMenu.GetComponent<MenuFreeGameScript>();
			screen.AppendLine("Free game menu: " + menu.Text1.text + " / " + menu.Text2.text);
		}
		screen.Append("Sounds:");
		// Covers each playing source on an active object, the one-shot objects of PlayClipAtPoint
		// included, until they are destroyed.
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (source.isPlaying)
				screen.Append(" [" + source.clip.name + "]");
		return screen.ToString();
	}
}
