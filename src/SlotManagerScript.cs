/*
 * Runs the player side of a slot machine built on a Slot component, with five reels as its loops
 * assume. It keeps the credit balance and the last win in ObscuredInt fields, stores them through
 * ObscuredPrefs, and shows them in UI Text fields. Button handlers change the bet settings held in
 * slot.refs.credits and start or stop reels with slot.spin. Slot's static events, subscribed in
 * OnEnable, report landed reels, scatter hits and displayed line wins. OnLineWinDisplayed adds
 * each payout to LastWin, and SlotTurnEnd closes the turn. Free-game mode is on while
 * WinSymbolIndex is not -1; StartFreeGame enters it by drawing three multiplier symbols, and
 * AnimatedFreeGameSymbols counts the free games down and leaves the mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class SlotManagerScript : MonoBehaviour
{
	// Variables
	private ObscuredInt START_QTY_MONEY = 1000;  // Начальная сумма когда юзер захотел что-то потратить в игре!
	/// <summary>
	/// Lowered by the total bet on each paid spin and raised whenever LastWin is banked; it is
	/// stored under the "Credits" key.
	/// </summary>
	public ObscuredInt Credits;                 // Кредиты которые играеш
	/// <summary>
	/// Collects the payouts of the current turn. It is moved into Credits on the next spin press,
	/// on Collect, on leaving for the menu, on entering free games and when free games end. It is
	/// zeroed without banking when a double-up game closes.
	/// </summary>
	public ObscuredInt LastWin;                 // Кредиты за последнюю игру
	public int CountFreeGame = 0;               // Кол-во бесплатных спинов
	/// <summary>
	/// Zeroed when free games start and when they end; the end menu shows it through
	/// SetTextEndGame.
	/// </summary>
	public int FeatureWin = 0;                  // Выиграно за FreeGame
	/// <summary>
	/// -1 means normal play, and any other value means free-game mode. Inside StartFreeGame it
	/// briefly holds the random step count of the symbol draw, so there it is not a prefab index.
	/// </summary>
	public int WinSymbolIndex = -1;             // Индекс выбраного символа который был под шаром. НАД НИМ И ВЫПОЛНЯЛИСЬ ВРАЩЕНИЯ В FreeGame
	/// <summary>
	/// Cleared on each spin press. The first line win shown after that sets it and asks for the
	/// next cross-game banner, so a turn makes at most one such request.
	/// </summary>
	private bool NeedReload_AdsSystem_Manager = false; // Если false и идет процесс выигрыша то грузим рекламу!
	/// <summary>
	/// Set by OnScatterSymbolHit at three or more scatters. SlotTurnEnd reads it either to start
	/// free games or to add 20 more during them.
	/// </summary>
	private bool NeedStartFreeGame = false;       // Была комбинация для входа в FreeGame ?
    /// <summary>
    /// Makes SlotTurnEnd run once per turn, because both OnSpinDoneNoWins and the later passes of
    /// OnLineWinDisplayed can start it.
    /// </summary>
    private bool IsRunSlotTurnEnd = false;        // Запущен конец слота?
	/// <summary>
	/// Holds the highest scatter count reported this turn and is zeroed in OnSpinBegin. OnReelLand
	/// also uses it to pick which ProcScatter clip to play.
	/// </summary>
	public int QtyScatterWin = 0;               // Если в игре выиграно колесо то ставим кол-во шаров
	public int QtyBonusWin = 0;                 // Если в игре выиграно бонусов то ставим кол-во бонусов
	
	/// <summary>
	/// Set while the pay table or the double-up game is open. Most button handlers return at once
	/// while it is set.
	/// </summary>
	public GameObject ShowedMiniGame;           // Показаная мини игра
	/// <summary>
	/// Read only by PressSoundOnButton, where it selects the second bonus music.
	/// </summary>
	public GameObject BonusGameInstantiate;     // Показана 2 мини игра
	public GameObject PayTablePrefab = null;    // Префаб который загружаем
	public GameObject MultipleGamePrefab = null;// Мини игра 2 иксуй
	public GameObject BonusGamePrefab = null;   // Главная мини игра с выбором сундука
	public GameObject OpenSymbolPrefab;         // Префаб для показа выигранных символов
	public GameObject FirstOpenSymbolPrefab;    // Префаб для показа выигранного первого символа
	public GameObject SymbolInstantiate;        // Создали объект с префабом Для закрытия
	public GameObject BackSymbolForFreeGamePanel;// Картинка подложка за символом в бичплейке
	/// <summary>
	/// Indexed by win line number; index 20 is used when a win reports line -1.
	/// </summary>
	public GameObject[] WinBoxPrefab;           // Префабы выигрышного квадрата
	public GameObject[] WinFrameSmallPrefab;    // Все префабы для отображения выигрыша
	public GameObject WinFrameInstantiate;      // Создали объект с префабом выиграша
	public GameObject WinFrameSmallInstantiate; // Создали объект с префабом выиграша
	public GameObject BackgroundBonusImage;     // Картинка фона для бонусов
	public GameObject BackgroundBonusRectImage; // Картинка фона в выделенной рамке
	public GameObject BonusGameStarAnimPrefab;  // Префаб для бичплейка
	public GameObject BonusGameStarAnimInstantiate;  // Префаб для бичплейка
	/// <summary>
	/// Indexed as WinReel * 4 + WinLine, so there is one prefab for each reel and visible row.
	/// </summary>
	public GameObject[] BackFramePoints;        // темно зеленая рамка вокруг выигранных иконок
	/// <summary>
	/// Read from the bonus background material in Start. It becomes a random tint when free games
	/// start and white when they end, and it also colours every back frame drawn behind a winning
	/// symbol.
	/// </summary>
	public Color BackgroundColor;               // Цвет заливки бонусов
	/// <summary>
	/// WinReel and WinLine are set by CalcWinLineAndWinReel and stay -1 when the symbol is not
	/// found.
	/// </summary>
	public int WinReel;                         // Выигрышный вал
	public int WinLine;                         // Выигрышная линия
	
	// Top
	public GameObject Canvas;    // Канвас
	public Text CreditsText;   // Текст отображающий кол-во кредитов игрока
	public Text CountLinesText;// Текст отображающий кол-во линий
	public Text TotalBetText;  // Текст отображающий сумму ставки
	public Text BetPerLineText;// Текст отображающий сумму ставки на линию
	public Text CurrentStatusText; // Текст отображающий статус игры в нижней части
	public Text LastWinText;       // Текст отображающий сколько выиграл в последней игре
	public Text QtyFreeGameText;   // Кол-во сколько осталось FreeGame
	public Text SpinButtonText;    // Текст кнопки крутить
	public Text Multiple2XText;    // Текст для отображения 2x
	public Text Multiple3XText;    // Текст для отображения 3x
	public Text Multiple4XText;    // Текст для отображения 4x
	public Text Multiple2XBackText;// Текст для Поддержи отображения 2x
	public Text Multiple3XBackText;// Текст для Поддержи отображения 3x
	public Text Multiple4XBackText;// Текст для Поддержи отображения 4x
    
	// Bottom
	public Button GetCreditsButton;  // Кнопка Get Credits
	public Button SpinButton;        // Кнопка Spin
	public Button StopButton;        // Кнопка Stop
	public Button LinePlusButton;    // Кнопка +
	public Button LineMinusButton;   // Кнопка - плюсы и минусы напротив сумы в линии
	public Button BetPerLinePlusButton; // Кнопка + на дорожке прибавить ставку
    public Button MaxBetButton;         // Кнопка на дорожке выставить макс ставку
	public Button BetPerLineMinusButton;// Кнопка - на дорожке убавить ставку
    public Button PayTableButton;   // Кнопка Pay Table
	public Button AutoSpinButton;   // Кнопка Авто Spin
	public Button StopAutoSpinButton;  // Кнопка Стоп Авто Spin
	public Button Multiply2XButton;    // Кнопка 2x
	public Button SoundOnButton;       // Кнопка Звук Включен
	public Button SoundOffButton;      // Кнопка Звук Выключен
    public Button CollectButton;    // Кнопка Collect

	/// <summary>
	/// Holds every animation CreateAnimation makes, so that ClearList can destroy them before the
	/// next display or spin.
	/// </summary>
	public List<GameObject> AnimationList;       // Все объекты анимаций
	/// <summary>
	/// Holds the win frames and labels from CreateWinFrame and CreateWinFrameSmall, and is cleared
	/// together with AnimationList.
	/// </summary>
	public List<GameObject> BackSymbolList;      // Все объекты подсветки вокруг выигрышных линий
	/// <summary>
	/// The three WinRand lists run in parallel. Entry 0 is the 2x draw, entry 1 the 3x draw and
	/// entry 2 the 4x draw. This list holds prefab indexes, the next one holds the shown cards, and
	/// the last holds a running highlight or null.
	/// </summary>
	public List<int> WinRandSymbolIndexList;     // Все выигрышные символы в бичплейке
	public List<GameObject> WinRandSymbolList;   // Все выигрышные символы в бичплейке (Для Animation)
	public List<GameObject> WinRandSymbolAnimationList;   // Все выигрышные символы в бичплейке (Для Animation)

	// Audio
	public AudioClip SoundButtonClick = null;        // Звук нажатия на кнопку
	public AudioClip SoundIncLine = null;            // Звук нажатия на линию
	public AudioClip SoundOneSpinCompleted = null;   // Звук когда спин дошел до остановки 3
	public AudioClip SoundMoney = null;              // Звук подсчета денег
	public AudioClip SoundSelectedRandWinSymbol = null; // Звук при выборе выигрышного префаба в бичплейке
	public AudioClip SoundCardMove = null;           // Звук перемещения карт в бичплейке
	public AudioClip SoundStartBonusGame = null;     // Звук включения бонусной игры
	public AudioClip SoundEndBonusGame = null;       // Звук выключения бонусной игры
	public AudioClip SoundStartAutoGame = null;      // Звук Авто игры
	public AudioClip SoundStopAutoGame = null;       // Звук Авто игры
	/// <summary>
	/// OnReelLand plays ProcScatter1 to ProcScatter5 for QtyScatterWin values 0 to 4.
	/// </summary>
	public AudioClip ProcScatter1 = null;            // Есть 2 шара FreeGame
	public AudioClip ProcScatter2 = null;            // Есть 3 шара FreeGame
	public AudioClip ProcScatter3 = null;            // Есть 4 шара FreeGame
	public AudioClip ProcScatter4 = null;            // Есть 5 шара FreeGame
	public AudioClip ProcScatter5 = null;            // Есть 5 шара FreeGame
	public bool isSoundMute = false;                 // Звук выключен или нет?
	/// <summary>
	/// These sources are not assigned in the inspector; Start picks them from this object's
	/// AudioSources by their priority values.
	/// </summary>
	private AudioSource SoundSpin = null;            // Source звука во время вращения
	private AudioSource SoundSymbolWin = null;       // Source звука выигрыша
	private AudioSource SoundBackground = null;      // Source фоновой музыки
	private AudioSource SoundBackgroundBonusGame = null;      // Source фоновой музыки 1сундук выбери из 4х
	private AudioSource SoundBackgroundBonus2Game = null;      // Source фоновой музыки 2сундук выбери из 8ми
	/// <summary>
	/// While set, the end of each turn starts the next spin after 0.1 s, and a spin press that
	/// banks a win goes on to spin.
	/// </summary>
	private bool AutoSpinMode = false; 				 	   // Был остановлен Auto = автоматическое вращение пока не выйдешь в меню или не отключишь режим!
	// Slot Machine
	[HideInInspector]
	public Slot slot = null;

	// Выигрышные префабы в бичплейке
	public GameObject MenuFreeGamePrefab = null; // Префаб меню FreeGame бичплей
	public GameObject ShowedFreeGameMenu;     // Показаная мини игра фриигра
	/// <summary>
	/// Holds the card just drawn in StartFreeGame; once a draw's loop ends, it is the kept card
	/// that is then moved into place.
	/// </summary>
	private GameObject SelectedWinSymbol = null;  // Выигрышная карта - она показывает анимацию в бичплее анимацию
	private GameObject SelectedAnimationWinSymbol = null;  // Выигрышная анимация

	// Выиграли символ - на нем отображается анимация
	private GameObject OpenWinSymbolInstantiate = null;       // Создали объект Закрытие символа

	void Awake()
	{
		
	}

	/// <summary>
	/// Start resets the turn state, finds Slot and the audio sources, then loads the saved credits
	/// and bet before filling the texts. LoadCredits writes to slot.refs.credits, so slot must be
	/// found before it is called.
	/// </summary>
	void Start()
	{
		Credits = 0;
		LastWin = 0;
		FeatureWin = 0;
		ShowedMiniGame = null;
		AutoSpinMode = false;
		
		QtyScatterWin = 0;
		QtyBonusWin = 0;
		WinSymbolIndex = -1;

		NeedStartFreeGame = false;
        IsRunSlotTurnEnd = false;
		WinReel = -1;
		WinLine = -1;
		
		NeedReload_AdsSystem_Manager = false;

		AnimationList = new List<GameObject>();
		BackSymbolList = new List<GameObject>();
		WinRandSymbolIndexList = new List<int>();
		WinRandSymbolList = new List<GameObject>();
		WinRandSymbolAnimationList = new List<GameObject>();

		// Keeps the starting tint so that back frames drawn before any free game use it.
		BackgroundColor = BackgroundBonusImage.GetComponent<Renderer>().material.color;
		// Slot
		slot = GetComponent<Slot>();

		// Sources
		AudioSource[] SourceList = GetComponents<AudioSource>();
		foreach (AudioSource scr in SourceList)
		{
			// Priority values map the sources: 128 spin loop, 130 symbol win, 131 first bonus
			// music, 133 main music, 134 second bonus music. A source with any other priority is
			// ignored.
			if (scr.priority == 128)
				SoundSpin = scr;
			if (scr.priority == 130)
				SoundSymbolWin = scr;
			if (scr.priority == 131)
				SoundBackgroundBonusGame = scr;
			if (scr.priority == 133)
				SoundBackground = scr;
			if (scr.priority == 134)
				SoundBackgroundBonus2Game = scr;
		}
		// The stop-auto button starts hidden; PressAutoSpinButton shows it.
		AnimationHideControl(StopAutoSpinButton);
		LoadCredits();

		// Set texts
		SetCountLinesText();
		SetBetPerLineText();
		SetTotalBetText();
		SetCreditsText();

		// Включить кнопку 2xВыдайДва
		SetStatusMultiply2XButton(false);
		
		// Проверим звуки
		CheckStatusSoundButtons();
		
		// Включим звук
		PlaySoundBackground();
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Each Set...Text helper returns silently when its Text is not assigned.
	/// </summary>
	public void SetCreditsText()
	{
		if (CreditsText == null)
			return;
		CreditsText.text = Credits.ToString();	
	}

	void SetTotalBetText()
	{
		if (TotalBetText == null)
			return;
		// The total bet is computed by the Slot credits object; this method only displays it.
		TotalBetText.text = slot.refs.credits.totalBet().ToString();
	}

	void SetBetPerLineText()
	{
		if (BetPerLineText == null)
			return;
		BetPerLineText.text = slot.refs.credits.betPerLine.ToString();
	}

	void SetCountLinesText()
	{
		if (CountLinesText == null)
			return;
		CountLinesText.text = slot.refs.credits.linesPlayed.ToString();
	}

    void SetCurrentStatusText(string Value)
	{
		if (CurrentStatusText == null)
			return;
		CurrentStatusText.text = Value;
	}

	public void SetLastWinText()
	{
		if (LastWinText == null)
			return;
		LastWinText.text = LastWin.ToString();
	}

	void SetQtyFreeGameText()
	{
		if (QtyFreeGameText == null)
			return;
		QtyFreeGameText.text = CountFreeGame.ToString();
	}


	/// <summary>
	/// True slides the 2x button in to x 339 over 0.75 s and relabels Spin as TAKE, because a spin
	/// press then banks the win instead of spinning. False slides it out to x 750.
	/// </summary>
	public void SetStatusMultiply2XButton(bool visible)
	{
		if (visible)
		{
			if (SpinButtonText != null)
				SpinButtonText.text = "TAKE";
			Multiply2XButton.transform.DOLocalMoveX(339, 0.75f);
		}
		else
		{
			if (SpinButtonText != null)
				SpinButtonText.text = "SPIN";
			Multiply2XButton.transform.DOLocalMoveX(750, 0.75f);
		}
	}

	/// <summary>
	/// AutoSpinMode is flipped before the spin, so PressSpinButton already runs in auto mode: it
	/// skips the click sound and keeps spinning after banking a win.
	/// </summary>
	public void PressAutoSpinButton()
	{
		if (ShowedMiniGame != null)
			return;
		PlayAudioClipShot(SoundStartAutoGame);
		AnimationShowControl(StopAutoSpinButton);
		AnimationHideControl(AutoSpinButton);
		AutoSpinMode = !AutoSpinMode;
		PressSpinButton(); // Нажали запустить игру!
	}

	/// <summary>
	/// Chains auto-spin turns by starting the next spin 0.1 s after a turn ends.
	/// </summary>
	IEnumerator PressSpinButtonCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		PressSpinButton();
	}

	/// <summary>
	/// The order of steps matters. The free-game menu is hidden first, then any pending LastWin is
	/// banked, and outside auto mode that press stops there. Only after that does CheckAllowedBet
	/// trim the bet, and the bet is charged only in normal play. Example: Credits 50, LastWin 20
	/// and total bet 40: the first press makes Credits 70 and returns, and the next press leaves 30
	/// and spins.
	/// </summary>
	public void PressSpinButton()
	{
		NeedReload_AdsSystem_Manager = false;

		WinReel = -1;
		WinLine = -1;
		if (!AutoSpinMode)
        	PlaySoundsButtonClick();
		SetStatusMultiply2XButton(false);
		
		// Включить кнопку Стоп АвтоСпин
		if (AutoSpinMode && StopAutoSpinButton != null)
			AnimationEnableControl(StopAutoSpinButton);

		// Убираем вывод меню FreeGame
		if (ShowedFreeGameMenu != null)
		{
			StartCoroutine(HideFreeGameMenu());
			if (!SoundBackground.isPlaying)
				PlaySoundBackground();
		}

		NeedStartFreeGame = false;
        IsRunSlotTurnEnd = false;

		// A pending win is banked here rather than added to the new turn, so each turn's LastWin
		// starts at 0.
		if (LastWin != 0)
		{
            Credits = Credits + LastWin;
			LastWin = 0;
			PlayAudioClipShot(SoundMoney);
			SetCreditsText();
			SetLastWinText();
			if (AutoSpinMode == false)
				return;
		}
		
		
		// Проверить суммы на линиях и текущие суммы!
		// Если Credits = 27 а ставки 28 - То нужно вернуть Ставки на кратно сумме!
		CheckAllowedBet();
        
        // Если выиграл FreeGame то Бет уже в игре и не снимался с кармана игрока!
		if (WinSymbolIndex == -1)
		{
			// If trimming could not bring the bet within Credits, no spin starts and only the
			// credits text is refreshed.
			if (Credits >= slot.refs.credits.totalBet())
			{
				// Число больше или столько же сколько есть денег
				// Remove money
				Credits = Credits - slot.refs.credits.totalBet();
				
				// Можно продолжать!
				ObscuredPrefs.SetBool("isContinueAllow", true);

				// Save
				SaveCredits();
				
				// Нажали кнопку SPIN
				OnSpinBegin();
				// OnSpinBegin runs before spin(true). It hides lines, resumes the win display,
				// clears old animations and disables the bet controls for the turn.
				slot.spin(true);
			}
			else
			{
				Debug.Log("А бабла то нету!");
			}
		}
		else
		{
			// Нажали кнопку SPIN
			OnSpinBegin();
			slot.spin(true);
		}
		// Обновим текст также для дороги!
		SetCreditsText();
	}
    
    /// <summary>
    /// First lowers the bet per line up to nine times, then removes lines one at a time but never
    /// below one, stopping as soon as totalBet fits in Credits. The bet can still be above Credits
    /// afterwards, and in that case PressSpinButton does not spin.
    /// </summary>
    void CheckAllowedBet()
	{
        // Если денег на билетах меньше чем в бет! - Накидываем лини
        if (slot.refs.credits.totalBet() > Credits)
		{
			// incBetPerLine = 9 Ходов включая первый
			for (int I = 1; I <= 9; I++)
			{
				slot.refs.credits.decBetPerLine();
				
				if (slot.refs.credits.totalBet() <= Credits)
					break;
			}
		}

		if (slot.refs.credits.totalBet() > Credits)
		{
			for (int I = 0; I < slot.lines.Count; I++)
			{
				if (slot.refs.credits.linesPlayed == 1)
					break;
				slot.refs.credits.decLinesPlayed();
				if (slot.refs.credits.totalBet() <= Credits)
					break;
			}
			// The line count may have changed, so any line display that is still showing is
			// hidden.
			slot.refs.lines.hideLines();
		}

		// With no credits left, the continue flag that a paid spin sets is cleared again.
		if (Credits == 0)
		{
			ObscuredPrefs.SetBool("isContinueAllow", false);
		}
		
		// Обновим все тексты в игре bet
		SetCountLinesText();
		SetBetPerLineText();
		SetTotalBetText();
	}

	/// <summary>
	/// Also ends auto mode. OnSpinBegin runs again before spin(false), so the spin-start state of
	/// the controls is applied again.
	/// </summary>
	public void PressStopButton()
	{
		if (ShowedMiniGame != null)
			return;

		PlaySoundsButtonClick();
		
		// Stop Auto Spin
		if (AutoSpinMode)
			AutoSpinMode = false;

		// Нажали кнопку STOP
		OnSpinBegin();
		slot.spin(false);
		
		SetCreditsText();
	}

	public void PressStopAutoButton()
	{
		if (ShowedMiniGame != null)
			return;
		
		
		PlayAudioClipShot(SoundStopAutoGame);
		
		// Stop Auto Spin
		if (AutoSpinMode)
			AutoSpinMode = false;

		AnimationShowControl(AutoSpinButton);
		AnimationHideControl(StopAutoSpinButton);

		// Asks the slot to stop only while it is spinning. Otherwise the current turn finishes
		// normally, and no new auto spin follows because AutoSpinMode is now false.
		if (slot.state == SlotState.spinning)
		{
			// Нажали кнопку STOP
			OnSpinBegin();
			slot.spin(false);
		}
		SetCreditsText();
	}

	/// <summary>
	/// The line count limits belong to slot.refs.credits; this handler only plays a sound and
	/// refreshes the texts.
	/// </summary>
	public void PressLinePlusButton()
	{
		if (ShowedMiniGame != null)
			return;
		
		PlayAudioClipShot(SoundIncLine);
		
		slot.refs.credits.incLinesPlayed();
		SetCountLinesText();
		SetTotalBetText();
	}

	public void PressLineMinusButton()
	{
		if (ShowedMiniGame != null)
			return;
		
		PlaySoundsButtonClick();
		
		slot.refs.credits.decLinesPlayed();
		SetCountLinesText();
		SetTotalBetText();
	}

	/// <summary>
	/// Apart from the mini-game guard this handler does nothing, and no credits are added.
	/// </summary>
	public void PressGetCreditsButton()
	{
		if (ShowedMiniGame != null)
			return;
	}

	/// <summary>
	/// If the raised bet no longer fits in Credits, the bet per line wraps back to 1 at index 0.
	/// Repeated presses therefore cycle through the bets the player can afford.
	/// </summary>
	public void PressBetPerLinePlusButton()
	{
		if (ShowedMiniGame != null)
			return;
		
		PlaySoundsButtonClick();
		
		slot.refs.credits.incBetPerLine();
		if (slot.refs.credits.totalBet() > Credits)
		{
			slot.refs.credits.betPerLine = 1;
			slot.refs.credits.betPerLineIndex = 0;
		}
		SetBetPerLineText();
		SetTotalBetText();
	}

	/// <summary>
	/// Максимальная ставка!
	/// </summary>
	public void PressMaxBetButton()
	{
		// Скрыть все!
		slot.refs.lines.hideLines();
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();

		// Поставить макс ставку
		slot.refs.credits.betPerLine = 100;
		// Sets a fixed maximum of 100 per line at index 11 on 20 lines. Unlike the plus button it
		// does not compare the bet with Credits, so CheckAllowedBet trims it on the next spin.
		slot.refs.credits.betPerLineIndex = 11;
		slot.refs.credits.linesPlayed = 20;
		
		SetCountLinesText();
		SetBetPerLineText();
		SetTotalBetText();
	}

	public void PressBetPerLineMinusButton()
	{
		if (ShowedMiniGame != null)
			return;

		PlaySoundsButtonClick();
		
		slot.refs.credits.decBetPerLine();
		SetBetPerLineText();
		SetTotalBetText();
	}

	/// <summary>
	/// Disables the play controls and opens the pay table under the canvas as its first sibling, so
	/// it is drawn behind the other canvas children. The else branch of HideCurrentMiniGame
	/// restores the controls when it closes.
	/// </summary>
	public void PressPayTableButton()
	{
		if (ShowedMiniGame != null)
			return;

		PlaySoundsButtonClick();

		// Скрыть все!
		slot.refs.lines.hideLines();
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
		
		// Убираем вывод меню FreeGame
		if (ShowedFreeGameMenu != null)
			StartCoroutine(HideFreeGameMenu());
		
		AnimationDisableControl(BetPerLinePlusButton);
		AnimationDisableControl(MaxBetButton);
		AnimationDisableControl(LinePlusButton);
		AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(StopAutoSpinButton);
		AnimationHideControl(PayTableButton);
		AnimationHideControl(StopButton);
		AnimationDisableControl(SpinButton);
		AnimationDisableControl(GetCreditsButton);
		
		ShowedMiniGame = Instantiate(PayTablePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		ShowedMiniGame.transform.SetParent(Canvas.transform);
		ShowedMiniGame.transform.localPosition = new Vector3(0, 23.4f, 0);
		ShowedMiniGame.transform.localScale = new Vector3(1, 1, 1);
		ShowedMiniGame.transform.SetAsFirstSibling();
	}

	/// <summary>
	/// The first press opens the double-up game with the current LastWin. While that game is open,
	/// later presses start its next round instead. Here the ShowedMiniGame check chooses between
	/// these two actions rather than blocking the press.
	/// </summary>
	public void Press2xButton()
	{
		PlaySoundsButtonClick();
		
		// Убираем вывод меню FreeGame
		if (ShowedFreeGameMenu != null)
			StartCoroutine(HideFreeGameMenu());

		// Скрыть все!
		slot.refs.lines.hideLines();
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
		
		AnimationDisableControl(BetPerLinePlusButton);
		AnimationDisableControl(MaxBetButton);
		AnimationDisableControl(LinePlusButton);
		AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(PayTableButton);
		AnimationHideControl(SpinButton);
		AnimationDisableControl(GetCreditsButton);
		
		if (ShowedMiniGame == null)
		{
			ShowedMiniGame = Instantiate(MultipleGamePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			ShowedMiniGame.transform.SetParent(transform.parent);
			ShowedMiniGame.transform.localPosition = new Vector3(0, 0.23f, 0);
			ShowedMiniGame.transform.localScale = new Vector3(1, 1, 1);

			MiniGame2xMultipleScript miniScript = ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>();
			if (miniScript != null)
				miniScript.InitGame(LastWin);
		}
		else
		{
			MiniGame2xMultipleScript miniScript = ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>();
			if (miniScript != null)
				StartCoroutine(miniScript.InitGameParmNextRound());
		}


		// Включить кнопку 2xВыдайДва
		SetStatusMultiply2XButton(false);
	}

	public void PressMenuButton()
	{
		PlaySoundsButtonClick();
		
		if (slot.state == SlotState.spinning)
			PressStopButton();
		// A win that may still be taken goes into the credits, but not one staked in a double-up
		// turn; the credits are saved before the scene is left.
		if (ShowedMiniGame == null || ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>() == null || CollectButton.interactable)
			Credits = Credits + LastWin;
		SaveCredits();
		// IsBackFromGame is set on the singleton before the menu scene loads.
		ManagerSingleton.Instance.IsBackFromGame = true;
		Application.LoadLevel("MainMenuScene");
	}
    
    /// <summary>
    /// Banks the double-up result and then closes the game; HideCurrentMiniGame then zeroes LastWin
    /// again and saves.
    /// </summary>
    public void PressCollectButton()
	{
        Credits = Credits + LastWin;
        LastWin = 0;
        PlayAudioClipShot(SoundMoney);
		SetCreditsText();
		SetLastWinText();
        HideCurrentMiniGame();
    }

	/// <summary>
	/// The slot events are static, so OnDisable removes the same handlers, and a disabled or
	/// destroyed manager gets no more calls.
	/// </summary>
	void OnEnable()
	{
		Slot.OnSpinDone += OnSpinDone;
		Slot.OnSpinDoneNoWins += OnSpinDoneNoWins;
		Slot.OnLineWinDisplayed += OnLineWinDisplayed;
		Slot.OnScatterSymbolHit += OnScatterSymbolHit;
		Slot.OnWinDisplayedCycle += OnWinDisplayedCycle;
		Slot.OnReelLand += OnReelLand;
	}

	void OnDisable()
	{
		Slot.OnSpinDone -= OnSpinDone;
		Slot.OnSpinDoneNoWins -= OnSpinDoneNoWins;
		Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
		Slot.OnScatterSymbolHit -= OnScatterSymbolHit;
		Slot.OnWinDisplayedCycle -= OnWinDisplayedCycle;
		Slot.OnReelLand -= OnReelLand;
	}

	/// <summary>
	/// Clears the last turn's scatter counts, audio, lines and win visuals before the reels move.
	/// It runs on both spin and stop presses.
	/// </summary>
	void OnSpinBegin()
	{
		QtyScatterWin = 0;
		QtyBonusWin = 0;
		slot.refs.lines.hideLines();
		slot.refs.wins.resumeWins();
		PlayAudioClip(null); // Скроем аудио!
		AnimationStartedSpin();
		SetLastWinText();
        SetCurrentStatusText(string.Empty);
		ClearList(AnimationList);
		ClearList(BackSymbolList);

		// The spin loop sound stays silent during free games.
		if (WinSymbolIndex == -1)
			PlaySoundSpin();
	}


	/// <summary>
	/// Ends the spin sound and blocks Stop as soon as the reels report done, before any wins are
	/// shown.
	/// </summary>
	void OnSpinDone(int totalWon, int timesWin)
	{
		// Эта функция запускается после окончания Spin когда отработаная линия!
		AnimationDisableControl(StopButton);
		StopPlaySoundSpin();
	}

	/// <summary>
	/// With no wins the turn ends as soon as the reels stop. With wins, SlotTurnEnd waits for a
	/// later pass of OnLineWinDisplayed.
	/// </summary>
	void OnSpinDoneNoWins()
	{
		if (IsRunSlotTurnEnd == false)
           StartCoroutine(SlotTurnEnd());
	}

	/// <summary>
	/// Called for each win the slot shows, with isFirstLoop true on the first pass through the
	/// wins. Payouts reach LastWin only on that pass; later passes only redraw animations and
	/// frames. It also sets slot.refs.wins.showWinTime to the longest symbol animation on the line.
	/// </summary>
	void OnLineWinDisplayed(SlotWinData win, bool isFirstLoop)
	{
		if (NeedReload_AdsSystem_Manager == false)
		{
			NeedReload_AdsSystem_Manager = true;
			// Переключаем на другую игру!
			if (AdsSystem_Manager.Instance != null)
				AdsSystem_Manager.Instance.ShowNextCrossGameBanner();
		}
      
		// Показать выигрышную линию
		slot.refs.lines.displayOneLine(win.lineNumber);
		ClearList(AnimationList);
		ClearList(BackSymbolList);

		// Подождать для анимации
		float NeedWaitAnimLength = 0;
		AudioClip LineAudioClip = null;
		AudioClip WildAudioClip = null;
		// Starts as the slot's payout for this line; up-animation symbols and free-game
		// multipliers change it below.
		int Winpaid = win.paid;
		
		for(int i = 0; i < win.symbols.Count; i++)
		{
			// Подождать для анимации
			float NeedWaitAnimSymbolLength = 0;
			
			GameObject currentSymbol = win.symbols[i];
			
			SlotSymbol Symbol = currentSymbol.GetComponent<SlotSymbol>();
			// Прокрутка 5 символов которые вверх
			
			if (Symbol.UseUpAnimation)
			{
				// Up-animation symbols ignore win.paid, and their payout depends on the row the
				// symbol landed in. Row 5 pays 3 × bet per line × lines, row 4 pays twice that
				// base and row 3 once; row 2, or a missing prefab, pays 0. Example: bet 2 on 10
				// lines with the symbol in row 4 gives 2 * 2 * 10 = 40.
				Winpaid = 0;
				for(int j=0; j < 5; j++)
				{	
					SlotReel reel = slot.reels[j];
					for (int k=2; k < 6; k++)
					{
						GameObject referenceSymbol = reel.symbols[k];
						if (referenceSymbol == currentSymbol)
						{
							if (k == 5 && Symbol.UpAnim4Prefab)
							{
								CreateAnimation(Symbol.UpAnim4Prefab, currentSymbol, 16, 1.453f);
								Winpaid = 3 * slot.refs.credits.betPerLine * slot.refs.credits.linesPlayed;
							}
							if (k == 4 && Symbol.UpAnim3Prefab)
							{
								CreateAnimation(Symbol.UpAnim3Prefab, currentSymbol, 16, 0.963f);
								Winpaid = 2 * slot.refs.credits.betPerLine * slot.refs.credits.linesPlayed;
							}
							if (k == 3 && Symbol.UpAnim2Prefab)
							{
								CreateAnimation(Symbol.UpAnim2Prefab, currentSymbol, 16, 0.51f);
								Winpaid = 1 * slot.refs.credits.betPerLine * slot.refs.credits.linesPlayed;
							}
						}
					}
				}
			}
			else if (Symbol.IsWildSymbol && win.setIndex == 10) // Set - это Дикий символ!
				CreateAnimation(Symbol.AnimLargeSymbolPrefab, currentSymbol, 16, 0f);
			// Различаем выигрышные анимации
			else
				CreateAnimation(Symbol.AnimSmallSymbolPrefab, currentSymbol, 16, 0f);

			// Обычный Символ
			if (Symbol.IsWildSymbol)
				WildAudioClip = GetAudioBySymbol(Symbol, win.symbols.Count);
			else
				LineAudioClip = GetAudioBySymbol(Symbol, win.symbols.Count);

			// Проиграем звук символа
			if (isFirstLoop)
			{
				// The payout is booked once per line, at i == 0, while each up-animation symbol
				// adds its own row-based amount.
				if (i == 0 || Symbol.UseUpAnimation)
				{
					int MultipleWin = 1;
                    // Символ является последним и Рандомный - то умножаем на 2
                    int IndexSymbol = GetBaseSymbolInWinLine(win);
                    // In free games the line's base symbol is compared with the three drawn
                    // symbols, and each match multiplies by 2, 3 or 4. The same symbol can be
                    // drawn twice, so the factors combine: drawn for both 2x and 3x, it pays 6
                    // times. Example: Winpaid 15 with the base symbol drawn as the 4x symbol gives
                    // 60. In normal play the list is empty and the factor stays 1.
                    for (int iw = 0; iw < WinRandSymbolIndexList.Count; iw++)
                    {
                        if (IndexSymbol == WinRandSymbolIndexList[iw])
                        {
                            if (iw == 0)
                                MultipleWin = MultipleWin * 2;
                            if (iw == 1)
                                MultipleWin = MultipleWin * 3;
                            if (iw == 2)
                                MultipleWin = MultipleWin * 4;
                            // Cоздаем анимацию выделения выигрышного префаба!
                            CreateAnimationRandWinSymbol(iw);
                        }
                    }

					// Spin stays blocked while the win is counted; AnimationStopSpin re-enables it
					// when SlotTurnEnd runs.
					AnimationDisableControl(SpinButton);

                    Winpaid = Winpaid * MultipleWin;
					LastWin += Winpaid;
					// In free-game mode the same amount is also added to the bonus total shown at
					// the end.
					if (WinSymbolIndex != -1)
						FeatureWin += Winpaid;
					SetLastWinText();
				}
				
			}


			// SymbolInstantiate is cleared at the end of each iteration, so it is null when no
			// animation was made for this symbol, and the length is then 0.
			NeedWaitAnimSymbolLength = GetAnimLength(SymbolInstantiate);
			
			if (isFirstLoop)
			{
				// On the first pass the win source restarts on every symbol, so the clip heard is
				// the one chosen at the last symbol.
				if (LineAudioClip != null)
					PlayAudioClip(LineAudioClip);
				else if (WildAudioClip != null)
					PlayAudioClip(WildAudioClip);
			}
		
			if (NeedWaitAnimSymbolLength > NeedWaitAnimLength)
				NeedWaitAnimLength = NeedWaitAnimSymbolLength;

			SymbolInstantiate = null;
			
			// Frames and labels are drawn only for a symbol that pays; a row-2 up-animation symbol
			// gets none.
			if (Winpaid != 0)
				CreateWinFrame(currentSymbol, win.lineNumber, Winpaid, isFirstLoop, i == 0, win.setIndex);
		} // For
		
		// If no symbol had an animation, each win is held for half a second.
		if (NeedWaitAnimLength == 0)
			NeedWaitAnimLength = 0.5f;

		slot.refs.wins.showWinTime = NeedWaitAnimLength;

		// Послать сообщение что закончена первая прокрутка!
		if (isFirstLoop == false && IsRunSlotTurnEnd == false)
			StartCoroutine(SlotTurnEnd());
	}

    /// <summary>
    /// Finds the prefab at the drawn index and plays its highlight over the parked card:
    /// up-animation symbols use UpAnim1Prefab, others their small animation.
    /// </summary>
    void CreateAnimationRandWinSymbol(int IndexRandSymbol)
    {
        for(int i = 0; i < slot.symbolPrefabs.Count; i++)
		{
            SlotSymbol scrsymbol = slot.symbolPrefabs[i].GetComponent<SlotSymbol>();
    		if(scrsymbol != null)
    		{
                if (i == WinRandSymbolIndexList[IndexRandSymbol])
                {
                    if (scrsymbol.UseUpAnimation)
                        StartCoroutine(CreateAnimationRandWinSymbolEndDestroy(scrsymbol.UpAnim1Prefab, WinRandSymbolList[IndexRandSymbol].transform.localPosition, IndexRandSymbol));
                    else
                        StartCoroutine(CreateAnimationRandWinSymbolEndDestroy(scrsymbol.AnimSmallSymbolPrefab, WinRandSymbolList[IndexRandSymbol].transform.localPosition, IndexRandSymbol));
                }
            }
        }
    }
    
    /// <summary>
    /// Does nothing while a highlight for this entry is still running, so repeated wins on one
    /// symbol don't stack. The card is hidden, the animation is placed at the given position, and
    /// after the animation length plus 0.25 s the card returns and the animation is destroyed. If
    /// free games ended in between, the card is gone from the list and the coroutine stops without
    /// touching the lists.
    /// </summary>
    IEnumerator CreateAnimationRandWinSymbolEndDestroy(GameObject Animation, Vector3 Position, int IndexRandSymbol)
    {
        if (WinRandSymbolAnimationList[IndexRandSymbol] == null)
        {
            // Сокрыть Карту
            WinRandSymbolList[IndexRandSymbol].SetActive(false);
            
            SelectedWinSymbol = Instantiate(Animation, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
    		SelectedWinSymbol.transform.SetParent(transform);
    		SelectedWinSymbol.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            SelectedWinSymbol.transform.position = Position;
            SelectedWinSymbol.GetComponent<Renderer>().sortingOrder = 105;
            
            WinRandSymbolAnimationList[IndexRandSymbol] = SelectedWinSymbol;
            SelectedWinSymbol = null;

            float animlength = GetAnimLength(SymbolInstantiate);
            GameObject RandSymbol = WinRandSymbolList[IndexRandSymbol];

            yield return new WaitForSeconds(animlength + 0.25f);
            if (!WinRandSymbolList.Contains(RandSymbol))
                yield break;
            
            // Показать Карту
            WinRandSymbolList[IndexRandSymbol].SetActive(true);
        
            DestroyObject(WinRandSymbolAnimationList[IndexRandSymbol]);
            WinRandSymbolAnimationList[IndexRandSymbol] = null;
        }
    }
        
    /// <summary>
    /// Returns the symbolIndex of the first non-wild symbol. For an all-wild win it returns the
    /// last wild's index, and for an empty list it returns -1.
    /// </summary>
    int GetBaseSymbolInWinLine(SlotWinData Win)
    {
        int retvalue = -1;
        for(int I = 0; I < Win.symbols.Count; I++)
    	{
            GameObject currentSymbol = Win.symbols[I];
    			
            SlotSymbol Symbol = currentSymbol.GetComponent<SlotSymbol>();
            if (Symbol.IsWildSymbol == false)
                return Symbol.symbolIndex;

            retvalue = Symbol.symbolIndex;
        }
        return retvalue;
    }

	/// <summary>
	/// A null prefab leaves SymbolInstantiate as it was, and callers read SymbolInstantiate
	/// afterwards to get the animation length. Each created animation is parented to the symbol
	/// with its y offset and added to AnimationList.
	/// </summary>
	void CreateAnimation(GameObject AnimationPrefab, GameObject Parent, int SortOrder, float posY)
	{
		if (AnimationPrefab == null)
			return;
		SymbolInstantiate = Instantiate(AnimationPrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		SymbolInstantiate.transform.SetParent(Parent.transform);
		SymbolInstantiate.transform.localPosition = new Vector3(0, posY, 0);
		SymbolInstantiate.transform.localScale = new Vector3(1, 1, 1);
		SymbolInstantiate.GetComponent<Renderer>().sortingOrder = SortOrder;
		AnimationList.Add(SymbolInstantiate);
	}

	/// <summary>
	/// Keeps only rising hit counts and only for set 9. At three or more hits it sets the flag that
	/// SlotTurnEnd acts on.
	/// </summary>
	void OnScatterSymbolHit(SlotScatterHitData hit)
	{
		if (hit.hits > QtyScatterWin)
		{
			if (hit.setIndex == 9) // Scatter
			{
				QtyScatterWin = hit.hits;
				if (QtyScatterWin >= 3)
				{
					// Подготовить к FreeGame
					NeedStartFreeGame = true;
				}
			}
		}
	}

	/// <summary>
	/// Clears the line drawings at the end of each cycle of win displays.
	/// </summary>
	void OnWinDisplayedCycle(int count)
	{
		slot.refs.lines.hideLines();
	}
	
	/// <summary>
	/// reelIndex counts from 1, because reel reelIndex - 1 is read. A rising scatter clip plays
	/// when this reel shows a scatter in rows 1 to 3 and enough reels remain to reach three
	/// scatters; otherwise the plain stop sound plays. Example: reel 4 lands a scatter with
	/// QtyScatterWin 1: 5 - 4 = 1 reel remains and 3 - 2 = 1 more is needed, so 0 &gt;= 0 and
	/// ProcScatter2 plays. Free games skip all of this.
	/// </summary>
	void OnReelLand(int reelIndex)
	{
        // Scatters
        if (WinSymbolIndex != -1)
            return;
            
		bool ScatterWin = false;
		
		SlotReel reel = slot.reels[reelIndex - 1];
		for(int i = 1; i < 4; i++)
		{
			GameObject currentSymbol = reel.symbols[i];
			SlotSymbol scrSymbol = currentSymbol.GetComponent<SlotSymbol>();
			if (scrSymbol != null)
			{
				if (scrSymbol.IsScatterSymbol)
				{
					ScatterWin = true;
				}
			}
		}
		
		int Availablereels = 5 - reelIndex;
		int MoreScaters = 3 - (QtyScatterWin+1);
		if (ScatterWin && Availablereels - MoreScaters >= 0)
		{
			if (QtyScatterWin == 0)
				PlayAudioClipShot(ProcScatter1);
			if (QtyScatterWin == 1)
				PlayAudioClipShot(ProcScatter2);
			if (QtyScatterWin == 2)
				PlayAudioClipShot(ProcScatter3);
			if (QtyScatterWin == 3)
				PlayAudioClipShot(ProcScatter4);
			if (QtyScatterWin == 4)
				PlayAudioClipShot(ProcScatter5);
		}
		else
			PlayAudioClipShot(SoundOneSpinCompleted);
	}
	
	/// <summary>
	/// Only Stop is usable while the reels turn.
	/// </summary>
	void AnimationStartedSpin()
	{
		AnimationDisableControl(SpinButton);
		AnimationEnableControl(StopButton);
		AnimationShowControl(StopButton);
		
		AnimationDisableControl(LinePlusButton);
		AnimationDisableControl(LineMinusButton);
		AnimationDisableControl(BetPerLinePlusButton);
		AnimationDisableControl(MaxBetButton);
		AnimationDisableControl(BetPerLineMinusButton);
		AnimationDisableControl(PayTableButton);
		AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(GetCreditsButton);
	}
	
	/// <summary>
	/// While free games remain, Spin is shown but kept disabled, and the bet controls stay off.
	/// AnimatedFreeGameSymbols re-enables Spin after its per-turn bookkeeping.
	/// </summary>
	void AnimationStopSpin()
	{
		AnimationEnableControl(GetCreditsButton);
		AnimationHideControl(StopButton);
		if (CountFreeGame == 0)
		{
			AnimationEnableControl(BetPerLinePlusButton);
			AnimationEnableControl(MaxBetButton);
			AnimationEnableControl(BetPerLineMinusButton);
			AnimationEnableControl(LinePlusButton);
			AnimationEnableControl(LineMinusButton);
			AnimationEnableControl(SpinButton);
			AnimationShowControl(SpinButton);
			
			AnimationEnableControl(AutoSpinButton);
			AnimationEnableControl(PayTableButton);
		}
		else
		{
			// Ожидаем для Freegame
			AnimationShowControl(SpinButton);
			AnimationDisableControl(SpinButton);
			
			AnimationDisableControl(AutoSpinButton);
			AnimationDisableControl(PayTableButton);
		}
	}
	
	/// <summary>
	/// Show and Hide switch the button's whole GameObject, while Enable and Disable change only its
	/// interactable flag, so a disabled button stays visible. All of these helpers ignore null.
	/// </summary>
	void AnimationShowControl(Button Control)
	{
		if (Control == null)
			return;
		Control.gameObject.SetActive(true);
	}
	
	void AnimationHideControl(Button Control)
	{
		if (Control == null)
			return;
		Control.gameObject.SetActive(false);
	}

	public void AnimationHideObject(GameObject Control)
	{
		if (Control == null)
			return;
		Control.SetActive(false);
	}
	
	public void AnimationEnableControl(Button Control)
	{
		if (Control == null)
			return;
		Control.interactable = true;
	}
	
	public void AnimationDisableControl(Button Control)
	{
		if (Control == null)
			return;
		Control.interactable = false;
	}
	
	public void AnimationEnableText(Text Control)
	{
		if (Control == null)
			return;
		Control.gameObject.SetActive(true);
	}

	public void AnimationDisableText(Text Control)
	{
		if (Control == null)
			return;
		Control.gameObject.SetActive(false);
	}

	/// <summary>
	/// On the first run it writes defaults (all lines, bet 1, START_QTY_MONEY credits) and saves
	/// them. It then always reads the values back from ObscuredPrefs, so the fields hold the stored
	/// values either way.
	/// </summary>
	void LoadCredits()
	{
		bool notfirstrun = ObscuredPrefs.GetBool("notfirstrun");
		if (notfirstrun == false) // Если это первый запуск
		{
			ObscuredPrefs.SetBool("notfirstrun", true);
			ObscuredPrefs.SetBool("isSoundMute", false);
			slot.refs.credits.linesPlayed = slot.lines.Count;
			slot.refs.credits.betPerLine = 1;
			Credits = START_QTY_MONEY;
			SaveCredits();
		}
		Credits = ObscuredPrefs.GetInt("Credits");
		slot.refs.credits.linesPlayed = ObscuredPrefs.GetInt("Lines");
		slot.refs.credits.betPerLine = ObscuredPrefs.GetInt("BetPerLine");
		isSoundMute = ObscuredPrefs.GetBool("isSoundMute");
	}

	/// <summary>
	/// Stores the balance together with the current line count and bet per line; ObscuredPrefs.Save
	/// then writes every pending key, including the mute flag.
	/// </summary>
	public void SaveCredits()
	{
		ObscuredPrefs.SetInt("Credits", Credits);
		ObscuredPrefs.SetInt("Lines", slot.refs.credits.linesPlayed);
		ObscuredPrefs.SetInt("BetPerLine", slot.refs.credits.betPerLine);
		ObscuredPrefs.Save();
	}
    
    /// <summary>
    /// There are two cases. For the double-up game, LastWin is dropped (PressCollectButton banks it
    /// before calling here), and the bet buttons return only outside free games. For the pay table,
    /// every control comes back, including the 2x button. In both cases the object is destroyed and
    /// ShowedMiniGame cleared, so the button handlers work again.
    /// </summary>
    public void HideCurrentMiniGame()
    {
        if (ShowedMiniGame == null)
    		return;
        
        MiniGame2xMultipleScript miniScript = ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>();
        if (miniScript != null)
        {
            LastWin = 0;
            if (WinSymbolIndex == -1) // Если это не FreeGame
            {
                AnimationEnableControl(BetPerLinePlusButton);
                AnimationEnableControl(MaxBetButton);
                AnimationEnableControl(LinePlusButton);
            }
            AnimationEnableControl(AutoSpinButton);
            AnimationEnableControl(PayTableButton);
            AnimationShowControl(SpinButton);

            SetLastWinText();
            SetCreditsText();

            SetStatusMultiply2XButton(false);

            SaveCredits();
        }
        else
        {
            AnimationEnableControl(BetPerLinePlusButton);
            AnimationEnableControl(MaxBetButton);
            AnimationEnableControl(LinePlusButton);
            AnimationEnableControl(AutoSpinButton);
            AnimationShowControl(PayTableButton);
            AnimationEnableControl(Multiply2XButton);
            AnimationShowControl(SpinButton);
            AnimationEnableControl(SpinButton);
        }
        
        AnimationEnableControl(GetCreditsButton);
        
		DestroyObject(ShowedMiniGame);
		ShowedMiniGame = null;
    }
    
    public void PlaySoundsButtonClick()
	{
		if (isSoundMute)
			return;
		
		if (SoundButtonClick != null)
			AudioSource.PlayClipAtPoint(SoundButtonClick, transform.position);
	}
	
	void PlaySoundSpin()
	{
		if (isSoundMute)
			return;
		if (SoundSpin != null)
			SoundSpin.Play();
	}

	void StopPlaySoundSpin()
	{
		if (SoundSpin != null)
			SoundSpin.Stop();
	}

	/// <summary>
	/// Plays on the single win source and stops whatever it held first; null stops the source and
	/// clears its clip. Mute blocks only starting a clip, not stopping one.
	/// </summary>
	void PlayAudioClip(AudioClip audioclip)
	{
		if (SoundSymbolWin == null)
			return;
		
		if (audioclip != null)
		{
			if (isSoundMute == false)
			{
				if (SoundSymbolWin.clip != null)
					SoundSymbolWin.Stop();
				
				SoundSymbolWin.clip = audioclip;
				SoundSymbolWin.Play();
			}
		}
		else
		{
			if (SoundSymbolWin.clip != null)
			{
				SoundSymbolWin.Stop();
				SoundSymbolWin.clip = null;
			}
		}
	}

	/// <summary>
	/// PlayClipAtPoint makes a temporary source, so these one-shot sounds can overlap each other
	/// and the win source.
	/// </summary>
	public void PlayAudioClipShot(AudioClip audioclip)
	{
		if (isSoundMute)
			return;
		
		if (audioclip == null)
			return;
		
		AudioSource.PlayClipAtPoint(audioclip, transform.position);
	}
	
// РАБОТА С МУЗЫКОЙ
	public void PressSoundOnButton()
	{
		PlaySoundsButtonClick();

		isSoundMute = false;
		// Save
		ObscuredPrefs.SetBool("isSoundMute", isSoundMute);
		SaveCredits();

		// Resumes the music that fits the mode: the first bonus music in free games, the second
		// when BonusGameInstantiate is set, and the main loop otherwise.
		if (WinSymbolIndex != -1)
			PlaySoundBackgroundBonusGame();
		else if (BonusGameInstantiate != null)
			PlaySoundBackgroundBonus2Game();
		else
			PlaySoundBackground();
		
		CheckStatusSoundButtons();
	}

	public void PressSoundOffButton()
	{
		PlaySoundsButtonClick();

		// Every looping source is stopped at once, because the Play methods only check mute when
		// they start.
		isSoundMute = true;
		StopPlaySoundSpin();
		StopSoundBackground();
		StopSoundBackgroundBonusGame();
		StopSoundBackgroundBonus2Game();

		// Save
		ObscuredPrefs.SetBool("isSoundMute", isSoundMute);
		SaveCredits();

		CheckStatusSoundButtons();
	}
	
	void CheckStatusSoundButtons()
	{
	}

	/// <summary>
	/// Each Play method restarts its source from the beginning and stays silent when muted.
	/// </summary>
	void PlaySoundBackground()
	{
		if (SoundBackground == null)
			return;
		
		if (SoundBackground.isPlaying)
			SoundBackground.Stop();
		if (isSoundMute == false)
			SoundBackground.Play();
	}
	
	void StopSoundBackground()
	{
		if (SoundBackground == null)
			return;
		SoundBackground.Stop();
	}

	void PlaySoundBackgroundBonusGame()
	{
		if (SoundBackgroundBonusGame == null)
			return;
		
		if (SoundBackgroundBonusGame.isPlaying)
			SoundBackgroundBonusGame.Stop();
		if (isSoundMute == false)
			SoundBackgroundBonusGame.Play();
	}
	
	void StopSoundBackgroundBonusGame()
	{
		if (SoundBackgroundBonusGame == null)
			return;
		SoundBackgroundBonusGame.Stop();
	}

	void PauseSoundBackgroundBonusGame()
	{
		if (SoundBackgroundBonusGame == null)
			return;
		SoundBackgroundBonusGame.Pause();
	}

	void PlaySoundBackgroundBonus2Game()
	{
		if (SoundBackgroundBonus2Game == null)
			return;
		
		if (SoundBackgroundBonus2Game.isPlaying)
			SoundBackgroundBonus2Game.Stop();
		if (isSoundMute == false)
			SoundBackgroundBonus2Game.Play();
	}
	
	void StopSoundBackgroundBonus2Game()
	{
		if (SoundBackgroundBonus2Game == null)
			return;
		SoundBackgroundBonus2Game.Stop();
	}


	/// <summary>
	/// Scales the free-game counter up and adds the star animation only if it isn't already there;
	/// HidePanelFreeGame reverses both.
	/// </summary>
	void ShowPanelFreeGame()
	{
		QtyFreeGameText.rectTransform.DOScale(new Vector3(1, 1, 1), 1);
		
        if (BonusGameStarAnimInstantiate == null)
		{
			BonusGameStarAnimInstantiate = Instantiate(BonusGameStarAnimPrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			BonusGameStarAnimInstantiate.transform.SetParent(transform.parent);
			BonusGameStarAnimInstantiate.transform.localPosition = new Vector3(-3.41f, -2.73f, 0);
			BonusGameStarAnimInstantiate.transform.localScale = new Vector3(1, 1, 1);
			BonusGameStarAnimInstantiate.GetComponent<Renderer>().sortingOrder = 72;
		}
	}

	void HidePanelFreeGame()
	{
		QtyFreeGameText.rectTransform.DOScale(new Vector3(0, 0, 0), 1);
        
		if (BonusGameStarAnimInstantiate != null)
		{
			DestroyObject(BonusGameStarAnimInstantiate);
			BonusGameStarAnimInstantiate = null;
		}
	}
    
    
    IEnumerator DeleteSelectedWinSymbol()
    {
        yield return new WaitForSeconds(1.2f);
    }
    

	// Послать сообщение что закончена первая прокрутка!
	IEnumerator SlotTurnEnd()
	{
        // Runs once per turn, after the last win display or a stop with no win. A win in manual
        // play outside a new trigger offers double-up. In free games it hands over to
        // AnimatedFreeGameSymbols, a new trigger starts StartFreeGame, and a trigger during free
        // games adds 20 more. Auto spin continues from here only when neither coroutine takes
        // over.
        IsRunSlotTurnEnd = true;
		PlayAudioClip(null);
		AnimationStopSpin();
		
		if (LastWin != 0 && NeedStartFreeGame == false && AutoSpinMode == false)
			SetStatusMultiply2XButton(true);

		// The rest of the method runs after this yield, on a later frame.
		yield return new WaitForSeconds(0.0f);
        
        bool autogame_run_other_place = false;
        if (WinSymbolIndex != -1)
        {
            // Запустим анимацию обгонки символа в бичплей
            autogame_run_other_place = true;
            // StartCoroutine runs AnimatedFreeGameSymbols up to its first yield at once, so the
            // free game is counted down before any 20 are added below. NeedStartFreeGame keeps
            // that count-down from ending the mode.
            StartCoroutine(AnimatedFreeGameSymbols());
        }

		if (NeedStartFreeGame)
		{
			// A pending win is banked before free games start, so LastWin begins the bonus at 0.
			if (WinSymbolIndex == -1)
			{
				// Проверит у игрока деньги также накинет выигрыш
				Credits += LastWin;
				LastWin = 0;
				SetLastWinText(); // Выигрыш = 0
				SetCreditsText();
			}
			
			if (WinSymbolIndex == -1)
			{
				autogame_run_other_place = true;
				StartCoroutine(StartFreeGame());
			}
			else
			{
				// Продолжение игры
	            CountFreeGame += 20;
	            SetQtyFreeGameText();
			}
		}
        
        if (AutoSpinMode && autogame_run_other_place == false)
			StartCoroutine(PressSpinButtonCoroutine());
	}

	/// <summary>
	/// Enters free-game mode: it disables the controls, slides in the menu, picks a random tint and
	/// grants 20 free games. It then draws three multiplier symbols one after another with a
	/// stepping highlight and parks each card in place of a bet text. Once the menu slides out, the
	/// bonus music and the spin controls come back. Without MenuFreeGamePrefab only the auto-spin
	/// check runs.
	/// </summary>
	IEnumerator StartFreeGame()
	{
		if (MenuFreeGamePrefab != null)
		{
			FeatureWin = 0;
			// A value other than -1 is set at once, so other handlers treat the game as free-game
			// mode during the draw.
			WinSymbolIndex = 1;
			slot.refs.lines.hideLines();
			ClearList(AnimationList);
			ClearList(BackSymbolList);
			slot.refs.wins.pauseWins();
			StopSoundBackground();
			PlayAudioClipShot(SoundStartBonusGame);
			AnimationDisableControl(BetPerLinePlusButton);
			AnimationDisableControl(MaxBetButton);
			AnimationDisableControl(BetPerLineMinusButton);
			AnimationDisableControl(LinePlusButton);
			AnimationDisableControl(LineMinusButton);
			AnimationDisableControl(PayTableButton);
			AnimationDisableControl(SpinButton);
			AnimationHideControl(StopButton);
			AnimationDisableControl(AutoSpinButton);
			AnimationDisableControl(GetCreditsButton);
			
			ShowedFreeGameMenu = Instantiate(MenuFreeGamePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			ShowedFreeGameMenu.transform.SetParent(transform.parent);
			ShowedFreeGameMenu.transform.localPosition = new Vector3(0, -5f, 0);
			ShowedFreeGameMenu.transform.localScale = new Vector3(1, 1, 1);
            ShowedFreeGameMenu.GetComponent<Renderer>().sortingOrder = 100;

			MenuFreeGameScript freegamescript = ShowedFreeGameMenu.GetComponent<MenuFreeGameScript>();
			if (freegamescript != null)
                freegamescript.SetTextStartGame();

			ShowedFreeGameMenu.transform.DOLocalMoveY(-0.24f, 0.75f);

			// Picks one of four tints with equal chance, since the upper bound of 4 is excluded.
			int randValue = Random.Range(0, 4);
			if (randValue == 0)
				BackgroundColor = new Color(1f, 0.5f, 0, 1f);
			else if (randValue == 1)
				BackgroundColor = new Color(1f, 0.5f, 1f, 1f);
			else if (randValue == 2)
				BackgroundColor = new Color(1f, 1f, 0f, 1f);
			else
				BackgroundColor = new Color(0.7f, 0f, 1f, 1f);
            
			BackgroundBonusImage.GetComponent<Renderer>().material.DOColor(BackgroundColor, 1f);
			BackgroundBonusRectImage.GetComponent<Renderer>().material.DOColor(BackgroundColor, 1f);
			
			// Бонусные фри игры
			CountFreeGame = 20;
			SetQtyFreeGameText();
			ShowPanelFreeGame();
			
			yield return new WaitForSeconds(0.75f);

			int indexRandSymbol = 0;
            while (indexRandSymbol < 3)
			{
                if (indexRandSymbol == 0)
                    freegamescript.SetText2("Select Multiple 2x Symbol");
                if (indexRandSymbol == 1)
                    freegamescript.SetText2("Select Multiple 3x Symbol");
                if (indexRandSymbol == 2)
                    freegamescript.SetText2("Select Multiple 4x Symbol");
                
                // Выбрали рандомный символ
                
    			// Заполнить символами
    			WinSymbolIndex = Random.Range(0, slot.symbolPrefabs.Count * 2);
                int currentIndex = 0;
    			// WinSymbolIndex is drawn from 0 to twice the prefab count minus 1, and
    			// currentIndex wraps around, so the highlight cycles through the prefabs up to two
    			// times before it stops. Prefabs with no SlotSymbol or no WinSymbolPrefab still
    			// take a step, but nothing is shown for them; a step that lands on one goes on to
    			// the next prefab that has a WinSymbolPrefab.
    			for (int I = 0; I <= WinSymbolIndex + slot.symbolPrefabs.Count; I++)
    			{
    				SlotSymbol scrsymbol = slot.symbolPrefabs[currentIndex].GetComponent<SlotSymbol>();
    				if(scrsymbol != null && scrsymbol.WinSymbolPrefab != null)
    				{
                        SelectedWinSymbol = Instantiate(scrsymbol.WinSymbolPrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
                		SelectedWinSymbol.transform.SetParent(transform.parent);
                		SelectedWinSymbol.transform.localPosition = new Vector3(0, -0.97f, 0);
                		SelectedWinSymbol.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        SelectedWinSymbol.GetComponent<Renderer>().sortingOrder = 105;

						PlayAudioClipShot(SoundSelectedRandWinSymbol);
                        
                		// Необходимо запомнить индекс!
                		if(I >= WinSymbolIndex)
                        {
                            // Adding the kept card to WinRandSymbolList also lets ClearList
                            // destroy it when free games end.
                            WinRandSymbolList.Add(SelectedWinSymbol);
                            WinRandSymbolAnimationList.Add(null);
                            WinRandSymbolIndexList.Add(currentIndex);
                			break;
                        }
                        else
                        {
						    // Each card passed over stays for a quarter second before it is
						    // destroyed.
						    yield return new WaitForSeconds(0.25f);
                            // Уничтожим если не выиграли!
						    DestroyObject(SelectedWinSymbol);
						    SelectedWinSymbol = null;
                        }
    				}
			        currentIndex++;
                    if (currentIndex >= slot.symbolPrefabs.Count)
                        currentIndex = 0;
    			}
                
                	// Each kept card moves to its own spot under the bet texts and takes that
                	// text's place with its multiplier label: 2x over the line count, 3x over bet
                	// per line and 4x over total bet.
                	if (indexRandSymbol == 0) 
					{
                        SelectedWinSymbol.transform.DOLocalMove(new Vector3(-0.935f, -2.324f, 0f), 0.75f);
					    AnimationDisableText(CountLinesText);
						AnimationEnableText(Multiple2XText);
						AnimationEnableText(Multiple2XBackText);
                    }
                    if (indexRandSymbol == 1) 
					{
                        SelectedWinSymbol.transform.DOLocalMove(new Vector3(0f, -2.324f, 0f), 0.75f);
					    AnimationDisableText(BetPerLineText);
						AnimationEnableText(Multiple3XText);
						AnimationEnableText(Multiple3XBackText);
                    }
                    if (indexRandSymbol == 2) 
					{
                        SelectedWinSymbol.transform.DOLocalMove(new Vector3(0.982f, -2.324f, 0f), 0.75f);
					    AnimationDisableText(TotalBetText);
						AnimationEnableText(Multiple4XText);
						AnimationEnableText(Multiple4XBackText);
                    }
                
                	SelectedWinSymbol.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.75f);

					PlayAudioClipShot(SoundCardMove);
                
                indexRandSymbol++;
            } // While

			// The menu slides out while the last card is still moving; after 0.8 s it is
			// destroyed.
			ShowedFreeGameMenu.transform.DOLocalMoveY(-5f, 0.75f);
			
			yield return new WaitForSeconds(0.8f);
			
			DestroyObject(ShowedFreeGameMenu);
			ShowedFreeGameMenu = null;
            
			PlaySoundBackgroundBonusGame();
			
			AnimationEnableControl(SpinButton);
			AnimationShowControl(SpinButton);
			AnimationEnableControl(AutoSpinButton);
			AnimationEnableControl(GetCreditsButton);
		}
        
        // Auto spin resumes after the draw, so a free-game trigger in auto mode does not stop the
        // chain.
        if (AutoSpinMode)
            StartCoroutine(PressSpinButtonCoroutine());
	}
    
    /// <summary>
    /// Runs after each free-game turn and counts one free game down. When the last one is used, it
    /// leaves the mode and shows the end menu. Spin, Auto and the pay table are then re-enabled,
    /// and auto mode continues.
    /// </summary>
    IEnumerator AnimatedFreeGameSymbols()
    {
        // Скрыть все!
		slot.refs.lines.hideLines();
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
        
        AnimationDisableControl(SpinButton);
        AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(GetCreditsButton);

		ClearList(AnimationList);
		ClearList(BackSymbolList);
        
		// If the count is already 0, only the controls are re-enabled.
		if (CountFreeGame > 0)
		{
			CountFreeGame--;
			SetQtyFreeGameText();
			// When the last free game is used and its scatters add none, mode is reset to -1 and
			// the bonus win is banked. The end menu stays until the next spin press hides it.
			if (CountFreeGame == 0 && NeedStartFreeGame == false)
			{
				// Скрыть все!
				slot.refs.lines.hideLines();
				ClearList(AnimationList);
				ClearList(BackSymbolList);
				slot.refs.wins.pauseWins();

                // Сбросить режим бонусной игры!
				HidePanelFreeGame();
				AnimationEnableControl(BetPerLinePlusButton);
				AnimationEnableControl(MaxBetButton);
				AnimationEnableControl(BetPerLineMinusButton);
				AnimationEnableControl(LinePlusButton);
				AnimationEnableControl(LineMinusButton);
				WinSymbolIndex = -1;
				
				// Проверит у игрока деньги также накинет выигрыш
				if (LastWin != 0)
				{
					Credits += LastWin;
					LastWin = 0;
					SetLastWinText();
					SetCreditsText();
                	SetStatusMultiply2XButton(false);
				}
				
				
				if (MenuFreeGamePrefab != null)
				{
					NeedStartFreeGame = false;
					
					ShowedFreeGameMenu = Instantiate(MenuFreeGamePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
					ShowedFreeGameMenu.transform.SetParent(transform.parent);
					ShowedFreeGameMenu.transform.localPosition = new Vector3(0, -5f, 0);
					ShowedFreeGameMenu.transform.localScale = new Vector3(1, 1, 1);
					ShowedFreeGameMenu.GetComponent<Renderer>().sortingOrder = 100;

					MenuFreeGameScript freegamescript = ShowedFreeGameMenu.GetComponent<MenuFreeGameScript>();
					if (freegamescript != null)
						freegamescript.SetTextEndGame(FeatureWin);
                    
					StopSoundBackgroundBonusGame();
					PlayAudioClipShot(SoundEndBonusGame);
					ShowedFreeGameMenu.transform.DOLocalMoveY(-0.24f, 0.75f);

					BackgroundColor = new Color(1f, 1f, 1f, 1f);
					BackgroundBonusImage.GetComponent<Renderer>().material.DOColor(BackgroundColor, 1f);
					BackgroundBonusRectImage.GetComponent<Renderer>().material.DOColor(BackgroundColor, 1f);
					
					// Включить анимацию кнопки
					AnimationEnableText(CountLinesText);
					AnimationEnableText(BetPerLineText);
					AnimationEnableText(TotalBetText);
					AnimationDisableText(Multiple2XText);
					AnimationDisableText(Multiple3XText);
					AnimationDisableText(Multiple4XText);
					AnimationDisableText(Multiple2XBackText);
					AnimationDisableText(Multiple3XBackText);
					AnimationDisableText(Multiple4XBackText);
					ClearList(WinRandSymbolList);
					ClearList(WinRandSymbolAnimationList);
					WinRandSymbolIndexList.Clear();

					// Clear Auto Game
					AnimationHideControl(StopAutoSpinButton);
					AnimationShowControl(AutoSpinButton);
					// Auto spin is switched off here, so the check at the end of this coroutine
					// starts no further spin.
					AutoSpinMode = false;
                    FeatureWin = 0;

					// The interstitial asks for both singletons to exist and is shown for the
					// free-game win placement.
					if (ManagerSingleton.Instance != null && AdsSystem_Manager.Instance != null)
						AdsSystem_Manager.Instance.ShowInterstitial(AdsSystem_Manager.EnumPlaceInterstitial.WinFreeGame);
				}
			}
		}
		AnimationEnableControl(SpinButton);
		AnimationEnableControl(AutoSpinButton);
		AnimationEnableControl(PayTableButton);
		
		// A win in manual play can still be doubled; the TAKE label then banks it on the next spin
		// press.
		if (LastWin != 0 && AutoSpinMode == false)
			SetStatusMultiply2XButton(true);


		yield return new WaitForSeconds(0.0f);
		if (AutoSpinMode)
            StartCoroutine(PressSpinButtonCoroutine());
    }
    
	/// <summary>
	/// Slides the menu out over 0.5 s and destroys it 0.6 s later; ShowedFreeGameMenu stays set
	/// until then.
	/// </summary>
	IEnumerator HideFreeGameMenu()
	{
		ShowedFreeGameMenu.transform.DOLocalMoveY(-5f, 0.5f);
		yield return new WaitForSeconds(0.6f);
		DestroyObject(ShowedFreeGameMenu);
		ShowedFreeGameMenu = null;
	}
    
	/// <summary>
	/// Destroys every object in the list and then empties the list.
	/// </summary>
	public void ClearList(List<GameObject> AList)
    {
        for (int I = 0; I < AList.Count; I++)
        {
            DestroyObject(AList[I]);
        }
        AList.Clear();
    }

	/// <summary>
	/// Returns 0 for null, the AnimLengthScript value when the object has one, and 1 second
	/// otherwise.
	/// </summary>
	float GetAnimLength(GameObject Animation)
	{
		if (Animation == null)
			return 0;

		float retValue = 1.0f;

		AnimLengthScript animLength = Animation.GetComponent<AnimLengthScript>();
		if (animLength != null)
			retValue = animLength.AnimLength;

		return retValue;
	}
	
	/// <summary>
	/// Adds the payout label, using the line's prefab or index 20 for line -1. Set 8 labels sit at
	/// a different offset and are tracked in BackSymbolList. Other labels hang under their win box,
	/// and Unity destroys them with it.
	/// </summary>
	void CreateWinFrameSmall(GameObject Parent, int Score, int LineNumber, int SetIndex)
	{
		// Создали подложку снизу
		WinFrameSmallInstantiate = null;
		
		if (LineNumber != -1)
			WinFrameSmallInstantiate = Instantiate(WinFrameSmallPrefab[LineNumber], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		else
			WinFrameSmallInstantiate = Instantiate(WinFrameSmallPrefab[20], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject; // Случайный выигрыш - только картинка без подчеркивания

		if (WinFrameSmallInstantiate != null)
		{
			WinFrameSmallInstantiate.transform.SetParent(Parent.transform);
			if (SetIndex != 8)
				WinFrameSmallInstantiate.transform.localPosition = new Vector3(-0.268f, 0.492f, 0); // у выигрышного символа поставить
			else
			{
				WinFrameSmallInstantiate.transform.localPosition = new Vector3(-0.268f, -0.478f, 0); // у Бонус символа поднимем вверх
				BackSymbolList.Add(WinFrameSmallInstantiate);
			}
				
			WinFrameSmallInstantiate.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			WinFrameSmallInstantiate.GetComponent<Renderer>().sortingOrder = 101;

			WimFrameSmallScript scr = WinFrameSmallInstantiate.GetComponent<WimFrameSmallScript>();
			if (scr != null)
				scr.SetScoreText(Score);

			WinFrameSmallInstantiate = null;
		}
	}

	/// <summary>
	/// For ordinary sets it draws a tinted back frame chosen by the symbol's reel and row, plus the
	/// line box, and only the first symbol on the first pass gets the payout label. Set 8 gets no
	/// frames, only a label on each paying symbol on the first pass.
	/// </summary>
	void CreateWinFrame(GameObject Parent, int LineNumber, int Winpaid, bool isFirstLoop, bool isFirstSymbol, int SetIndex)
	{
		CalcWinLineAndWinReel(Parent);
		if (SetIndex != 8) 
		{
			if (WinReel != -1 && WinLine != -1)
			{
				// Example: a symbol on reel 2 in row 3 gives WinReel 2 and WinLine 1, so prefab 2
				// * 4 + 1 = 9 is used.
				WinFrameInstantiate = Instantiate(BackFramePoints[WinReel * 4 + WinLine], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
				WinFrameInstantiate.transform.SetParent(Parent.transform);
				WinFrameInstantiate.transform.localPosition = new Vector3(0, 0, 0);
				WinFrameInstantiate.transform.localScale = new Vector3(1, 1, 1);
				WinFrameInstantiate.GetComponent<Renderer>().sortingOrder = 15;
				WinFrameInstantiate.GetComponent<Renderer>().material.color = BackgroundColor;
				BackSymbolList.Add(WinFrameInstantiate);
				WinFrameInstantiate = null;
			}
			WinFrameInstantiate = null;

			if (LineNumber != -1)
				WinFrameInstantiate = Instantiate(WinBoxPrefab[LineNumber], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			else
				WinFrameInstantiate = Instantiate(WinBoxPrefab[20], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject; // Случайный выигрыш - только картинка без подчеркивания

			if (WinFrameInstantiate != null)
			{
				WinFrameInstantiate.transform.SetParent(Parent.transform);
				WinFrameInstantiate.transform.localPosition = new Vector3(0, 0, 0);
				WinFrameInstantiate.transform.localScale = new Vector3(1, 1, 1);
				WinFrameInstantiate.GetComponent<Renderer>().sortingOrder = 100;
				BackSymbolList.Add(WinFrameInstantiate);
				
				if (isFirstLoop && isFirstSymbol)
				{
					// Подсветка чисел выигрыша
					CreateWinFrameSmall(WinFrameInstantiate, Winpaid, LineNumber, SetIndex);
				}
				
				WinFrameInstantiate = null;
			}
		}
		else if (isFirstLoop)
		{
			// Подсветка чисел выигрыша у Бонус символа
			CreateWinFrameSmall(Parent, Winpaid, LineNumber, SetIndex);
		}
	}
	
	/// <summary>
	/// Up-animation symbols always use SoundWin2. Others use the clip for 2 to 5 matched symbols,
	/// and any other count returns null.
	/// </summary>
	AudioClip GetAudioBySymbol(SlotSymbol slotSymbol, int QtyWin)
	{
		if (slotSymbol.UseUpAnimation)
			return slotSymbol.SoundWin2;

		if (QtyWin == 2)
			return slotSymbol.SoundWin2;
		else if (QtyWin == 3)
			return slotSymbol.SoundWin3;
		else if (QtyWin == 4)
			return slotSymbol.SoundWin4;
		else if (QtyWin == 5)
			return slotSymbol.SoundWin5;
		return null;
	}
	
	/// <summary>
	/// Searches rows 2 to 5 of each reel for the same object, with row 2 mapped to WinLine 0. The
	/// break only leaves the inner loop, so a match on a later reel would overwrite the result, and
	/// no match leaves both values at -1.
	/// </summary>
	void CalcWinLineAndWinReel(GameObject CheckSymbol)
	{
		// Расчет выигрышной линии и выигрышного вала
		WinReel = -1;
		WinLine = -1;
		for(int j=0; j < 5; j++)
		{	
			SlotReel reel = slot.reels[j];
			for (int k=2; k < 6; k++)
			{
				GameObject referenceSymbol = reel.symbols[k];
				if (referenceSymbol == CheckSymbol)
				{
					WinReel = j;
					WinLine = k - 2;
					break;
				}
			}
		}
	}
}
