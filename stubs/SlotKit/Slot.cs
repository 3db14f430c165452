// Stand-in for the slot kit that SlotManagerScript drives: a small working replacement, written from
// SlotManagerScript's calls. It draws its own symbols with UnityEngine.Random, lands five reels one by
// one, pays the played lines and the scatters, and goes round the wins, telling the game through its
// static events.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum SlotState
{
	ready,
	spinning
}

public class SlotSymbol : MonoBehaviour
{
	public int symbolIndex;
	public bool IsWildSymbol, IsScatterSymbol, UseUpAnimation;
	public GameObject UpAnim1Prefab, UpAnim2Prefab, UpAnim3Prefab, UpAnim4Prefab;
	public GameObject AnimSmallSymbolPrefab, AnimLargeSymbolPrefab, WinSymbolPrefab;
	public AudioClip SoundWin2, SoundWin3, SoundWin4, SoundWin5;
}

public class SlotReel
{
	// Rows 2..5 are on the screen; the others are the off-screen neighbours.
	public List<GameObject> symbols = new List<GameObject>();
}

public class SlotWinData
{
	public int lineNumber;
	public int setIndex;
	public int paid;
	public List<GameObject> symbols;
}

public class SlotScatterHitData
{
	public int hits;
	public int setIndex;
}

public class SlotCredits
{
	public int betPerLine = 1;
	public int betPerLineIndex = 0;
	public int linesPlayed = 1;
	internal Slot slot;

	public int totalBet()
	{
		return betPerLine * linesPlayed;
	}

	public void incBetPerLine()
	{
		StepBetPerLine(1);
	}

	public void decBetPerLine()
	{
		StepBetPerLine(-1);
	}

	void StepBetPerLine(int step)
	{
		// The step starts from the bet per line, which the game may set without its index.
		int index = System.Array.IndexOf(slot.betsPerLine, betPerLine);
		if (index == -1)
			index = betPerLineIndex;
		betPerLineIndex = System.Math.Clamp(index + step, 0, slot.betsPerLine.Length - 1);
		betPerLine = slot.betsPerLine[betPerLineIndex];
	}

	public void incLinesPlayed()
	{
		if (linesPlayed < slot.lines.Count)
			linesPlayed++;
	}

	public void decLinesPlayed()
	{
		if (linesPlayed > 1)
			linesPlayed--;
	}
}

public class SlotLines
{
	public int shownLine = -1;

	public void displayOneLine(int lineNumber)
	{
		shownLine = lineNumber;
	}

	public void hideLines()
	{
		shownLine = -1;
	}
}

public class SlotWins
{
	public float showWinTime = 0.5f;
	public bool paused;

	public void pauseWins()
	{
		paused = true;
	}

	public void resumeWins()
	{
		paused = false;
	}
}

public class SlotRefs
{
	public SlotCredits credits = new SlotCredits();
	public SlotLines lines = new SlotLines();
	public SlotWins wins = new SlotWins();
}

public class Slot : MonoBehaviour
{
	public static event System.Action<int, int> OnSpinDone;
	public static event System.Action OnSpinDoneNoWins;
	public static event System.Action<SlotWinData, bool> OnLineWinDisplayed;
	public static event System.Action<SlotScatterHitData> OnScatterSymbolHit;
	public static event System.Action<int> OnWinDisplayedCycle;
	public static event System.Action<int> OnReelLand;

	public List<GameObject> symbolPrefabs = new List<GameObject>();
	public int[] betsPerLine = { 1, 2, 3, 4, 5, 10, 15, 20, 25, 30, 50, 100 };
	// Each line names the row (0..3 from the top) it takes on each reel.
	public List<int[]> lines = new List<int[]>
	{
		new[] { 1, 1, 1, 1, 1 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 0, 0, 0, 0 }, new[] { 3, 3, 3, 3, 3 },
		new[] { 0, 1, 2, 1, 0 }, new[] { 3, 2, 1, 2, 3 }, new[] { 1, 0, 0, 0, 1 }, new[] { 2, 3, 3, 3, 2 },
		new[] { 0, 0, 1, 2, 3 }, new[] { 3, 3, 2, 1, 0 }, new[] { 1, 2, 3, 2, 1 }, new[] { 2, 1, 0, 1, 2 },
		new[] { 0, 1, 0, 1, 0 }, new[] { 3, 2, 3, 2, 3 }, new[] { 1, 2, 1, 2, 1 }, new[] { 2, 1, 2, 1, 2 },
		new[] { 0, 1, 1, 1, 0 }, new[] { 3, 2, 2, 2, 3 }, new[] { 1, 1, 0, 1, 1 }, new[] { 2, 2, 3, 2, 2 },
	};
	// The pay of each symbol for a run of 0..5; lines pay it times the bet per line, scatters times
	// the total bet.
	public int[][] payTable =
	{
		new[] { 0, 0, 0, 5, 10, 25 }, new[] { 0, 0, 0, 5, 10, 25 }, new[] { 0, 0, 0, 5, 15, 50 },
		new[] { 0, 0, 0, 10, 20, 75 }, new[] { 0, 0, 0, 10, 25, 100 }, new[] { 0, 0, 2, 15, 40, 150 },
		new[] { 0, 0, 2, 20, 50, 200 }, new[] { 0, 0, 5, 25, 100, 500 }, new[] { 0, 0, 2, 5, 20, 100 },
		new[] { 0, 0, 1, 2, 10, 50 }, new[] { 0, 0, 10, 50, 200, 1000 },
	};
	// How often each symbol is drawn, against the others.
	public int[] symbolWeights = { 10, 10, 10, 10, 10, 10, 10, 10, 5, 2, 3 };
	public int rowsPerReel = 7;
	public float firstReelTime = 0.8f, nextReelTime = 0.3f;

	public SlotReel[] reels = new SlotReel[5];
	public SlotRefs refs = new SlotRefs();
	public SlotState state = SlotState.ready;
	int spinNumber;
	int reelsLanded;
	int scatterHits;

	void Awake()
	{
		refs.credits.slot = this;
	}

	void Start()
	{
		for (int i = 0; i < reels.Length; i++)
		{
			reels[i] = new SlotReel();
			DrawReel(i);
		}
	}

	// Starts a spin, or, while one turns, lands the reels still turning at once.
	public void spin(bool byPlayer)
	{
		if (state == SlotState.spinning)
		{
			while (reelsLanded < reels.Length)
				LandReel();
			return;
		}
		state = SlotState.spinning;
		reelsLanded = 0;
		scatterHits = 0;
		StartCoroutine(TurnReels(++spinNumber));
	}

	IEnumerator TurnReels(int number)
	{
		float wait = firstReelTime;
		while (number == spinNumber && reelsLanded < reels.Length)
		{
			yield return new WaitForSeconds(wait);
			wait = nextReelTime;
			if (number == spinNumber && reelsLanded < reels.Length)
				LandReel();
		}
	}

	void DrawReel(int reelIndex)
	{
		SlotReel reel = reels[reelIndex];
		foreach (GameObject symbol in reel.symbols)
			Destroy(symbol);
		reel.symbols.Clear();
		for (int row = 0; row < rowsPerReel; row++)
		{
			int index = 0;
			for (int draw = Random.Range(0, Sum(symbolWeights)); draw >= symbolWeights[index]; index++)
				draw -= symbolWeights[index];
			GameObject symbol = Instantiate(symbolPrefabs[index], new Vector3(0, 0), Quaternion.Euler(0, 0, 0)) as GameObject;
			symbol.transform.SetParent(transform);
			symbol.transform.localPosition = new Vector3((reelIndex - 2) * 1.5f, (3.5f - row) * 1.2f, 0);
			symbol.GetComponent<SlotSymbol>().symbolIndex = index;
			reel.symbols.Add(symbol);
		}
	}

	void LandReel()
	{
		DrawReel(reelsLanded);
		reelsLanded++;
		if (OnReelLand != null)
			OnReelLand(reelsLanded);

		List<GameObject> scatters = VisibleScatters(reelsLanded);
		if (scatters.Count > scatterHits)
		{
			scatterHits = scatters.Count;
			if (OnScatterSymbolHit != null)
				OnScatterSymbolHit(new SlotScatterHitData { hits = scatterHits, setIndex = IndexOf(scatters[0]) });
		}

		if (reelsLanded == reels.Length)
			EndSpin();
	}

	void EndSpin()
	{
		state = SlotState.ready;
		List<SlotWinData> wins = FindWins();
		int totalWon = 0;
		foreach (SlotWinData win in wins)
			totalWon += win.paid;
		if (OnSpinDone != null)
			OnSpinDone(totalWon, wins.Count);
		if (wins.Count == 0)
		{
			if (OnSpinDoneNoWins != null)
				OnSpinDoneNoWins();
		}
		else
			StartCoroutine(ShowWins(spinNumber, wins));
	}

	// Goes round the wins until the next spin; while they are paused, it waits.
	IEnumerator ShowWins(int number, List<SlotWinData> wins)
	{
		for (bool isFirstLoop = true; ; isFirstLoop = false)
		{
			foreach (SlotWinData win in wins)
			{
				while (refs.wins.paused && number == spinNumber)
					yield return null;
				if (number != spinNumber)
					yield break;
				if (OnLineWinDisplayed != null)
					OnLineWinDisplayed(win, isFirstLoop);
				yield return new WaitForSeconds(refs.wins.showWinTime);
			}
			if (number != spinNumber)
				yield break;
			if (OnWinDisplayedCycle != null)
				OnWinDisplayedCycle(wins.Count);
		}
	}

	List<SlotWinData> FindWins()
	{
		var wins = new List<SlotWinData>();
		for (int line = 0; line < refs.credits.linesPlayed && line < lines.Count; line++)
		{
			// The line pays its first symbol that is no wild; a wild stands for any symbol but a
			// scatter, and a line of wilds alone pays as the wild.
			int setIndex = -1;
			for (int reel = 0; reel < reels.Length; reel++)
			{
				SlotSymbol symbol = OnLine(line, reel).GetComponent<SlotSymbol>();
				if (!symbol.IsWildSymbol)
				{
					if (!symbol.IsScatterSymbol)
						setIndex = symbol.symbolIndex;
					break;
				}
			}
			var run = new List<GameObject>();
			for (int reel = 0; reel < reels.Length; reel++)
			{
				SlotSymbol symbol = OnLine(line, reel).GetComponent<SlotSymbol>();
				if (!symbol.IsWildSymbol && symbol.symbolIndex != setIndex)
					break;
				run.Add(symbol.gameObject);
			}
			if (setIndex == -1 && run.Count > 0)
				setIndex = IndexOf(run[0]);
			AddWin(wins, line, setIndex, run, refs.credits.betPerLine);
		}
		List<GameObject> scatters = VisibleScatters(reels.Length);
		if (scatters.Count > 0)
			AddWin(wins, -1, IndexOf(scatters[0]), scatters, refs.credits.totalBet());
		return wins;
	}

	void AddWin(List<SlotWinData> wins, int lineNumber, int setIndex, List<GameObject> symbols, int bet)
	{
		if (symbols.Count < 2)
			return;
		int paid = payTable[setIndex][System.Math.Min(symbols.Count, 5)] * bet;
		if (paid > 0)
			wins.Add(new SlotWinData { lineNumber = lineNumber, setIndex = setIndex, paid = paid, symbols = symbols });
	}

	GameObject OnLine(int line, int reel)
	{
		return reels[reel].symbols[2 + lines[line][reel]];
	}

	List<GameObject> VisibleScatters(int reelCount)
	{
		var scatters = new List<GameObject>();
		for (int reel = 0; reel < reelCount; reel++)
			for (int row = 2; row < 6; row++)
				if (reels[reel].symbols[row].GetComponent<SlotSymbol>().IsScatterSymbol)
					scatters.Add(reels[reel].symbols[row]);
		return scatters;
	}

	static int Sum(int[] values)
	{
		int sum = 0;
		foreach (int value in values)
			sum += value;
		return sum;
	}

	static int IndexOf(GameObject symbol)
	{
		return symbol.GetComponent<SlotSymbol>().symbolIndex;
	}
}
