/*
 * Runs a double-or-nothing card round against a dealer card. InitGame stores the stake and starts
 * InitGameParm2, which deals the dealer card on the left, reveals it, then flies four face-down
 * cards in on the right. When the four are down, CardWasPressed accepts one pick, and
 * AnimTurn4RightCards reveals all four. It compares the picked card with the dealer's through
 * CalcWinner, then either zeroes the slot manager's win or doubles it. RandCardIndex (slot 0 for
 * the dealer, later slots for the right cards), RightCardsInstantiate and SecRightCardsInstantiate
 * are shared by index. InitGame must run first, because it finds the slot manager and creates
 * every list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiniGame2xMultipleScript : MonoBehaviour {

	/// <summary>
	/// Outcome of the current pick: reset to esmgNone on each deal, then set by CalcWinner.
	/// </summary>
	public enum EnumStateMiniGame{
		esmgNone,
		esmgWinDealer,
		esmgWinPlayer
	};
	public EnumStateMiniGame StateMiniGame;
	/// <summary>
	/// Stake captured in InitGame; every win multiplies this base, not the running total.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt LastWin;

	public GameObject QueenAnimationPrefab, FanAnimationPrefab;
	public GameObject RightCardStartSpawnPoint, RightCardEndSpawnPoint;
	public GameObject LeftCardStartSpawnPoint, LeftCardEndSpawnPoint;
	public GameObject AnimRiskRightCardGoPrefab, AnimRiskRightCardTurnBackPrefab, AnimRiskRightCardTurnToFrontPrefab,
			AnimRiskRightCardWinPrefab, AnimRiskRightCardTurnToGoPrefab;
	public GameObject AnimRiskLeftCardGoPrefab, AnimRiskLeftCardTurnPrefab, AnimRiskLeftCardTurnToGoPrefab, AnimRiskLeftCardWinPrefab;
	public GameObject[] CardPrefabs, NumberPoints, NumberPrefabs, NumberDisabledPrefabs;
	public AudioClip SoundCardsGo, SoundWinner, SoundLoser;


	public GameObject QueenAnimationInstantiate, FanAnimationInstantiate, CardLeftInstantiate;
	public GameObject CardRightInstantiate;
	/// <summary>
	/// The four right-hand card animations. Index 0 sits at the end spawn point and index 3 nearest
	/// the start; CreateRightAnim swaps objects in place, so an index keeps naming the same slot.
	/// </summary>
	public List<GameObject> RightCardsInstantiate;
	/// <summary>
	/// Face cards revealed on the right, parallel by index to RightCardsInstantiate, so WinIndex
	/// addresses both lists.
	/// </summary>
	public List<GameObject> SecRightCardsInstantiate;
	public List<int> RandCardIndex;
	public GameObject NumberInstantiate;
	public List<GameObject> NumberLabelsInstantiate;
	public GameObject SubCardLeftInstantiate;

	private GameObject slotmanager; 
	private SlotManagerScript script;   
	public LayerMask layerMask;


	/// <summary>
	/// Number of wins in a row. It drives the doubling exponent and how many number labels show as
	/// lit.
	/// </summary>
	public int CurrentNumberIndex;
	/// <summary>
	/// Index of the picked right card, or -1 when the pressed object is not one of them.
	/// </summary>
	private int WinIndex;
	private bool IsWaitCardPressed;

	void Start () {		
	}

	/// <summary>
	/// Resets per-game state and the win streak, then starts the deal. The slot manager must exist
	/// under the "SlotManager" tag, or the lookup below fails.
	/// </summary>
	public void InitGame(int ALastWin){

		WinIndex = -1;

		slotmanager = GameObject.FindGameObjectWithTag("SlotManager");        
        script = slotmanager.GetComponent<SlotManagerScript>();     

		RightCardsInstantiate = new List<GameObject>();
		SecRightCardsInstantiate = new List<GameObject>();
		RandCardIndex = new List<int>();
		NumberLabelsInstantiate = new List<GameObject>();

		LastWin = ALastWin;
		CurrentNumberIndex = 0;
		StartCoroutine(InitGameParm2());
	}

	/// <summary>
	/// Deals one round. Card indices are drawn first so that CreateSubLeftCard and
	/// CreateSubRightCard can read them. Clicks are still blocked until AnimGo4RightCards finishes.
	/// </summary>
	public IEnumerator InitGameParm2(){
		FillRandCardPrefabs();

		script.ClearList(RightCardsInstantiate);
		StateMiniGame = EnumStateMiniGame.esmgNone;
		script.AnimationDisableControl(script.CollectButton);

		CreateNumberLabels();

		CreateAnim(ref QueenAnimationInstantiate, QueenAnimationPrefab, 0.38f, 0.864f, 1.02f, 1.02f, 66);
		// After the queen animation, the left card slides 0.75 s to its end point before the turn
		// animation replaces it.
		yield return new WaitForSeconds(1.50f);
		CreateLeftAnim(AnimRiskLeftCardGoPrefab, LeftCardStartSpawnPoint.transform.position.x, 0.795f, 0f);
        CardLeftInstantiate.transform.DOMoveX(LeftCardEndSpawnPoint.transform.position.x, 0.75f).SetEase(Ease.Unset);
        yield return new WaitForSeconds(0.75f);
        CreateLeftAnim(AnimRiskLeftCardTurnPrefab, LeftCardEndSpawnPoint.transform.position.x, 0.805f, 0f);

		// The dealer card is created edge-on (90° about Y) and the rotation to 0 over 0.6 s makes
		// it appear to flip open.
		CreateSubLeftCard();
        SubCardLeftInstantiate.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.6f);		

		CreateAnim(ref FanAnimationInstantiate, FanAnimationPrefab, 0.069f, 0.907f, 1.05f, 1f, 67);

		StartCoroutine(AnimGo4RightCards());
	}

	/// <summary>
	/// Clears the revealed cards, flips both sides back and sends them off-screen.
	/// AnimGoBack4RightCards then restarts InitGameParm2 while keeping CurrentNumberIndex, so the
	/// labels keep the streak.
	/// </summary>
	public IEnumerator InitGameParmNextRound(){

		script.ClearList(SecRightCardsInstantiate);
		script.AnimationDisableControl(script.CollectButton);

		CreateLeftAnim(AnimRiskLeftCardTurnToGoPrefab, LeftCardEndSpawnPoint.transform.position.x, 0.837f, 0f);
		Destroy(SubCardLeftInstantiate);
		SubCardLeftInstantiate = null;

		CreateRightAnim(AnimRiskRightCardTurnToGoPrefab, 0f, 0.880f, 0f);

		yield return new WaitForSeconds(0.35f);


		CreateLeftAnim(AnimRiskLeftCardGoPrefab, LeftCardEndSpawnPoint.transform.position.x, 0.806f, 180f);
		StartCoroutine(MoveCardAndDestroy(CardLeftInstantiate, LeftCardStartSpawnPoint.transform.position.x, 0.75f));

		CreateRightAnim(AnimRiskRightCardGoPrefab, 0f, 0.833f, 180f);

		StartCoroutine(AnimGoBack4RightCards());
	}

	public void CardWasPressed(GameObject Card){
		// Only a pick while the four cards lie face down starts a turn, once. Cards still moving or
		// turning are ignored.
		if (!IsWaitCardPressed) return;
		WinIndex = GetIndexCard(Card);
		// A press on anything that is not a right card leaves IsWaitCardPressed set, so the player
		// can still pick.
		if (WinIndex == -1) return;
		IsWaitCardPressed = false;
		StartCoroutine(AnimTurn4RightCards());
	}

	private int GetIndexCard(GameObject Card){
        for (int i = 0; i < RightCardsInstantiate.Count; i++){
        	if (Card == RightCardsInstantiate[i]) return i;
        }
        return -1;
	}

	/// <summary>
	/// Splits the start-to-end span into four steps. For example, with start 0 and end 4, NumPos 1
	/// gives 4, NumPos 4 gives 1, and NumPos 5 gives the start point.
	/// </summary>
	private float GetRightCardPosX(int NumPos){
		float start = RightCardStartSpawnPoint.transform.localPosition.x;
		float delta = (RightCardEndSpawnPoint.transform.localPosition.x - start) / 4f;
		return start + (5 - NumPos) * delta;
	}

	/// <summary>
	/// Spawns a card every 0.375 s. Each card's duration is (i+1)×0.375, so the durations are
	/// 1.875, 1.5, 1.125 and 0.75 s. Every card therefore lands at 1.875 s, the same moment the
	/// loop plus the extra wait ends.
	/// </summary>
	private IEnumerator AnimGo4RightCards(){
		script.PlayAudioClipShot(SoundCardsGo);

		float MoveTime = 1.5f;
		float MoveTimeOneStep = MoveTime / 4f;

		for (int i = 4; i >= 1; i--){
			CardRightInstantiate = Instantiate(AnimRiskRightCardGoPrefab, 
				new Vector3(0, 0), 
		        Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		    CardRightInstantiate.transform.SetParent(transform);
		    CardRightInstantiate.transform.localPosition = new Vector3(RightCardStartSpawnPoint.transform.localPosition.x, RightCardStartSpawnPoint.transform.localPosition.y + 0.833f, 0);

		    CardRightInstantiate.transform.DOMoveX(GetRightCardPosX(5 - i), (i + 1) * MoveTimeOneStep).SetEase(Ease.Unset);
		    

		    // Cards are added in spawn order, so list index k is the card sent to
		    // GetRightCardPosX(k+1).
		    RightCardsInstantiate.Add(CardRightInstantiate);
            
			yield return new WaitForSeconds(MoveTimeOneStep);
		}
		CardRightInstantiate = null;
 
		yield return new WaitForSeconds(MoveTimeOneStep);
		CreateRightAnim(AnimRiskRightCardTurnBackPrefab, 0f, 0.88f, 0f);
		// Picks are accepted only from here, once all four cards show their backs.
		IsWaitCardPressed = true;
	}

	private IEnumerator AnimGoBack4RightCards(){
		script.PlayAudioClipShot(SoundCardsGo);

		float MoveTime = 1.5f;
		float MoveTimeOneStep = MoveTime / 4f;

		for (int i = 0; i < RightCardsInstantiate.Count; i++){
			CardRightInstantiate = RightCardsInstantiate[i];
			// Durations are (5-i)×0.375 s: 1.875 s for index 0 down to 0.75 s for index 3. The 2 s
			// wait below outlasts the longest move plus MoveCardAndDestroy's 0.1 s pad.
			StartCoroutine(MoveCardAndDestroy(CardRightInstantiate, RightCardStartSpawnPoint.transform.localPosition.x, (5-i) * MoveTimeOneStep));
		}
		yield return new WaitForSeconds(2.00f);
		StartCoroutine(InitGameParm2());
	}

	private IEnumerator MoveCardAndDestroy(GameObject Card, float EndPosX, float Duration){
		Card.transform.DOMoveX(EndPosX, Duration).SetEase(Ease.Unset);
		yield return new WaitForSeconds(Duration + 0.10f);
		// The list slot is nulled before destruction so the list does not keep a destroyed object.
		// A card not in the list, such as the left card, is only destroyed.
		int index = GetIndexCard(Card);
		if (index != -1){
			RightCardsInstantiate[index] = null;
		}
		Destroy(Card);

	}

	private IEnumerator AnimTurn4RightCards(){
		// The revealed cards must exist before CalcWinner, which reads
		// SecRightCardsInstantiate[WinIndex].
		CreateSubRightCard();
		CalcWinner();

		if (StateMiniGame == EnumStateMiniGame.esmgWinDealer){
			
			script.PlayAudioClipShot(SoundLoser);

			CreateRightAnim(AnimRiskRightCardTurnToFrontPrefab, 0f, 0.880f, 0f);
			yield return new WaitForSeconds(0.70f);
			for (int i = 0; i < SecRightCardsInstantiate.Count; i++){
	            SecRightCardsInstantiate[i].transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f);
			}
			yield return new WaitForSeconds(0.40f);

			// On a loss the win is zeroed, and then the same back-out sequence as
			// InitGameParmNextRound plays before the mini game is hidden.
			CreateLeftAnim(AnimRiskLeftCardWinPrefab, LeftCardEndSpawnPoint.transform.position.x - 0.131f, 1.014f, 0f);
            script.LastWin = 0;
            script.SetLastWinText();

            yield return new WaitForSeconds(1.35f);
            script.ClearList(SecRightCardsInstantiate);
			CreateLeftAnim(AnimRiskLeftCardTurnToGoPrefab, LeftCardEndSpawnPoint.transform.position.x, 0.837f, 0f);
			Destroy(SubCardLeftInstantiate);
			SubCardLeftInstantiate = null;
			CreateRightAnim(AnimRiskRightCardTurnToGoPrefab, 0f, 0.880f, 0f);
			yield return new WaitForSeconds(0.35f);
			CreateLeftAnim(AnimRiskLeftCardGoPrefab, LeftCardEndSpawnPoint.transform.position.x, 0.806f, 180f);
			StartCoroutine(MoveCardAndDestroy(CardLeftInstantiate, LeftCardStartSpawnPoint.transform.position.x, 0.75f));

			CreateRightAnim(AnimRiskRightCardGoPrefab, 0f, 0.833f, 180f);
			StartCoroutine(AnimGoBack4RightCards());

            yield return new WaitForSeconds(2.00f);

			script.HideCurrentMiniGame();

		}

		if (StateMiniGame == EnumStateMiniGame.esmgWinPlayer){
			
			script.PlayAudioClipShot(SoundWinner);

			CreateRightAnim(AnimRiskRightCardTurnToFrontPrefab, 0f, 0.880f, 0f);
			yield return new WaitForSeconds(0.70f);
			for (int i = 0; i < SecRightCardsInstantiate.Count; i++){
	            SecRightCardsInstantiate[i].transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f);
			}
			yield return new WaitForSeconds(0.40f);

			CreateRightAnim(AnimRiskRightCardWinPrefab, 0.1089f, 1.082f, 0f);
			// The win is recomputed from the stake, not doubled from the last total. With a stake
			// of 10, the first win gives 20, the second 40, and the third 80.
			CurrentNumberIndex++;
			script.LastWin = LastWin * (int)Mathf.Pow(2, CurrentNumberIndex);

			// Up to the eighth win, the player can collect or double again. On the ninth (×512),
			// the win is paid into Credits and FeatureWin and the game closes.
			if (CurrentNumberIndex <= 8){
	            script.SetLastWinText();
                yield return new WaitForSeconds(1.50f);

				script.AnimationEnableControl(script.CollectButton);
				script.SetStatusMultiply2XButton(true);

			}else
			{
				yield return new WaitForSeconds(1.50f);

				script.Credits += script.LastWin;
				script.FeatureWin += script.LastWin;
				script.LastWin = 0;
				
	            script.SetLastWinText();
	            script.SetCreditsText();
				script.HideCurrentMiniGame();
			}
		}
	}

	/// <summary>
	/// The dealer wins by default. The player wins with a higher weight, or with an equal weight
	/// and an equal or higher sub-weight. For example, weights 5 vs 5 with sub-weights 2 vs 2 give
	/// the player the win.
	/// </summary>
	private void CalcWinner(){
		CardScript SubCard =  SubCardLeftInstantiate.GetComponent<CardScript>();
		CardScript CurCard =  SecRightCardsInstantiate[WinIndex].GetComponent<CardScript>();

        StateMiniGame = EnumStateMiniGame.esmgWinDealer;
        if (CurCard.WeightCard > SubCard.WeightCard) StateMiniGame = EnumStateMiniGame.esmgWinPlayer;
        if ((CurCard.WeightCard == SubCard.WeightCard) && (CurCard.SubWeightCard >= SubCard.SubWeightCard))
        	StateMiniGame = EnumStateMiniGame.esmgWinPlayer;

	}

	/// <summary>
	/// Replaces all four right cards with a new animation at their slot positions. It expects
	/// RightCardsInstantiate to hold entries at indices 0–3. RotateY 180 mirrors the card for the
	/// outbound animations.
	/// </summary>
	private void CreateRightAnim(GameObject AnimPrefab, float DeltaX, float DeltaY, float RotateY){
        for (int i = 0; i < 4; i++){
			CardRightInstantiate = RightCardsInstantiate[i];
			Destroy(CardRightInstantiate);

			CardRightInstantiate = Instantiate(AnimPrefab, 
				new Vector3(0, 0), 
		        Quaternion.Euler(new Vector3(0f, RotateY, 0))) as GameObject;
		    CardRightInstantiate.transform.SetParent(transform);
		    CardRightInstantiate.transform.localPosition = new Vector3(GetRightCardPosX(i+1) + DeltaX, RightCardStartSpawnPoint.transform.localPosition.y + DeltaY, 0);
		    RightCardsInstantiate[i] = CardRightInstantiate;
            CardRightInstantiate = null;
        }
	}

	/// <summary>
	/// Keeps a single left-card object: the previous one is destroyed before the new one is placed
	/// at PosX, with its height offset from the end spawn point.
	/// </summary>
	private void CreateLeftAnim(GameObject AnimPrefab, float PosX, float DeltaY, float RotateY){
        if (CardLeftInstantiate != null) Destroy(CardLeftInstantiate);

		CardLeftInstantiate = Instantiate(AnimPrefab, 
				new Vector3(0, 0), 
		        Quaternion.Euler(new Vector3(0f, RotateY, 0))) as GameObject;
		CardLeftInstantiate.transform.SetParent(transform);
		CardLeftInstantiate.transform.localPosition = new Vector3(PosX, LeftCardEndSpawnPoint.transform.localPosition.y + DeltaY, 0);
	}

	private void CreateAnim(ref GameObject AnimInstantiate, GameObject AnimPrefab, float X, float Y, float ScaleX, float ScaleY, int Order){

        // AnimInstantiate is the field passed in: the previous animation is destroyed and the new
        // one is stored back in it.
        if (AnimInstantiate != null) Destroy(AnimInstantiate);

		AnimInstantiate = Instantiate(AnimPrefab, 
				new Vector3(0, 0), 
		        Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		AnimInstantiate.transform.SetParent(transform);
		AnimInstantiate.transform.localPosition = new Vector3(X, Y, 0);
		AnimInstantiate.GetComponent<Renderer>().sortingOrder = Order;
		AnimInstantiate.transform.localScale = new Vector3(ScaleX, ScaleY, 0f);
	}

	/// <summary>
	/// Looks up the slot manager component again and hides the mini game; if the tag lookup in
	/// InitGame returned nothing, it only logs.
	/// </summary>
	private void CloseGame(){
        if( slotmanager != null)
        {                      
            var SlotManager = slotmanager.GetComponent<SlotManagerScript>();                
            if (SlotManager != null)
            {
                SlotManager.HideCurrentMiniGame();
            }
        }       
        else
        {
            Debug.Log("Slot manager not found by tag 'SlotManager'!!!");
        }

	}

	public void CollectButtonPressed()
    {        
        if (script != null) script.PlaySoundsButtonClick();
        CloseGame();        
    }

	/// <summary>
	/// Labels up to and including CurrentNumberIndex use the enabled prefab, and the rest use the
	/// disabled one. For example, a streak of 2 lights labels 0, 1 and 2. NumberPrefabs and
	/// NumberDisabledPrefabs need at least NumberPoints.Length entries.
	/// </summary>
	public void CreateNumberLabels(){	
		// The labels of the round before are destroyed before the new set is made.
		script.ClearList(NumberLabelsInstantiate);
		for (int i = 0; i < NumberPoints.Length; i++){
			GameObject ObjPrefab;
			if (CurrentNumberIndex >= i){
				ObjPrefab = NumberPrefabs[i];	
			}else
			{
				ObjPrefab = NumberDisabledPrefabs[i];	
			}
			

			NumberInstantiate = Instantiate(ObjPrefab, 
				new Vector3(0, 0), 
		        Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		    NumberInstantiate.transform.SetParent(NumberPoints[i].transform);
		    NumberInstantiate.transform.localPosition = new Vector3(0f, 0f, 0);
		    NumberInstantiate.transform.localScale = new Vector3(1f, 1f, 0f);
   
			NumberInstantiate.GetComponent<Renderer>().sortingOrder = 67;
			NumberLabelsInstantiate.Add(NumberInstantiate);
		}

	}

	/// <summary>
	/// Uses card index RandCardIndex[0]. Sorting order 69 draws it above the queen (66) and fan
	/// (67) animations.
	/// </summary>
	public void  CreateSubLeftCard(){
		int index = RandCardIndex[0];
        SubCardLeftInstantiate = Instantiate(CardPrefabs[index], 
				new Vector3(0, 0), 
		        Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
        SubCardLeftInstantiate.transform.SetParent(transform);
		SubCardLeftInstantiate.transform.localPosition = new Vector3(CardLeftInstantiate.transform.position.x - 0.052f, CardLeftInstantiate.transform.position.y - 0.250f, 0);
		SubCardLeftInstantiate.transform.localScale = new Vector3(0.9f, 0.9f, 0f);
		SubCardLeftInstantiate.transform.localRotation = Quaternion.Euler(0, 90, 0);
		SubCardLeftInstantiate.GetComponent<Renderer>().sortingOrder = 69;
	}

	/// <summary>
	/// Card i uses RandCardIndex[i+1], so none repeats the dealer card. Each starts edge-on and is
	/// placed just below its right-hand card.
	/// </summary>
	public void  CreateSubRightCard(){
        for (int i = 0; i < RightCardsInstantiate.Count; i++){
    		int index = RandCardIndex[i+1];
            NumberInstantiate = Instantiate(CardPrefabs[index], 
    				new Vector3(0, 0), 
    		        Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
            NumberInstantiate.transform.SetParent(transform);
    		NumberInstantiate.transform.localPosition = new Vector3(RightCardsInstantiate[i].transform.position.x + 0.01999f, RightCardsInstantiate[i].transform.position.y - 0.297f, 0);
    		NumberInstantiate.transform.localRotation = Quaternion.Euler(0, 90, 0);
    		NumberInstantiate.GetComponent<Renderer>().sortingOrder = 69;
            SecRightCardsInstantiate.Add(NumberInstantiate);
            NumberInstantiate = null;
        }
	}

	/// <summary>
	/// Collects six distinct indices from up to 100 random draws, stopping as soon as the count
	/// passes 5.
	/// </summary>
	private void FillRandCardPrefabs(){
		RandCardIndex.Clear();
		for (int i = 0; i < 100; i++){
			int ind = UnityEngine.Random.Range(0, CardPrefabs.Length);
			if (!IsExistsRandIndex(ind))RandCardIndex.Add(ind);
			if (RandCardIndex.Count > 5)break;
		}

		// If the random draws left fewer than six, fills in sequential values starting at the
		// current count and skipping any already taken.
		for (int i = RandCardIndex.Count; i < 100; i++){
			if (!IsExistsRandIndex(i))RandCardIndex.Add(i);
			if (RandCardIndex.Count > 5)break;
		}

	}

	/// <summary>
	/// Linear scan of the drawn indices; it reports whether Index is already present.
	/// </summary>
	private bool IsExistsRandIndex(int Index){
		bool result = false;
		for (int i =0; i < RandCardIndex.Count; i++){
			if (RandCardIndex[i] == Index) result = true;
		}
		return result;
	}

}
