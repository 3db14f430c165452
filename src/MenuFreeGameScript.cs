/*
 * Fills the two texts of the free-game menu: a start banner, a given second line, or an end banner
 * with the feature win.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuFreeGameScript : MonoBehaviour {

	public Text Text1, Text2;

	public void SetTextStartGame(){
		Text1.text = "Free Games Begin";
		Text2.text = "";
	}

	public void SetText2(string Value){
		Text2.text = Value;
	}

	public void SetTextEndGame(int FeatureWin){
		Text1.text = "Free Games Over";
		Text2.text = "Feature Win " + FeatureWin;
	}
}
