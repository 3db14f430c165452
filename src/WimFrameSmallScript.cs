/*
 * Shows a score, written as a whole number, in its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class WimFrameSmallScript : MonoBehaviour {

	public Text ScoreText;

	public void SetScoreText(int Score){
		ScoreText.text = Score.ToString();
	}
}
