/*
 * Runs two result-screen effects: a color tween on the object named ResultBg, and a gold counter
 * that flickers random numbers before settling on the stage's earned money plus the dungeon's gift
 * gold.
 */
using UnityEngine;
using System.Collections;

public class nguiAlphaAnimation : MonoBehaviour {

	public Color animatBGColor;

	private TextMesh getGold;

	// Use this for initialization
	void Start () {
		getGold = transform.FindChild ("ResultContents/ResultTexts/GetGold").GetComponent<TextMesh> ();
	}
	
	void AlphaAnimation()
	{
		StartCoroutine (AnimateUIColor (GameObject.Find ("ResultBg"), 1,animatBGColor));
	}

	IEnumerator AnimateUIColor(GameObject gameObject,float animTime, Color color)
	{
		TweenColor.Begin(gameObject,animTime, animatBGColor);
		yield return new WaitForSeconds (animTime);
	}

	void GetGoldAnimation()
	{
		getGold.text = string.Empty;
		StartCoroutine (AnimatNumber (getGold, 100, 999, 1.0f));
	}

	IEnumerator AnimatNumber(TextMesh text, int minNumber, int maxNumber, float animatTime)
	{
		// tempTime counts steps of 0.1, not elapsed time; with animatTime 1.0 that gives about ten
		// random values.
		for(float tempTime =0;  animatTime > tempTime ; tempTime+= 0.1f)
		{   
			// Integer Random.Range excludes its upper bound, so 100 and 999 give values from 100
			// to 998.
			getGold.text = Random.Range(minNumber, maxNumber).ToString("");
			yield return new WaitForSeconds (0.01f);
		}

		getGold.text =(GHStage.stageEarnedMoney + GlobalData.instance.dungeonAttributeMap [StagePropertie.StageID].GiftGold).ToString ();
	}
}
