using UnityEngine;

public class CardScript : MonoBehaviour {

	// The card's rank, compared first by the double-up game, and its suit, compared on equal ranks.
	public int WeightCard;
	public int SubWeightCard;
}
