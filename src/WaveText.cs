/*
 * Shows a Stage or Wave title with a two-digit number built from digit sprites under a child named
 * UI. Start caches the three sprites while UI is briefly active and then hides it, so ShowWaveText
 * works only after Start has run. ShowWaveText picks the title by game mode and sets both digit
 * sprites from the level. HideWaveText hides the group and moves the object away.
 */
using UnityEngine;

public class WaveText : MonoBehaviour 
{
	private GameObject uis;
	private UISprite mfTitle;
	private UISprite mfNumber1;
	private UISprite mfNumber10;

	public string stageSpriteName = "Stage";
	public string waveSpriteName = "Wave";

	public string mesh0 = "Wave0";
	public string mesh1 = "Wave1";
	public string mesh2 = "Wave2";
	public string mesh3 = "Wave3";
	public string mesh4 = "Wave4";
	public string mesh5 = "Wave5";
	public string mesh6 = "Wave6";
	public string mesh7 = "Wave7";
	public string mesh8 = "Wave8";
	public string mesh9 = "Wave9";

	void Start () 
	{
		uis = transform.Find ("UI").gameObject;
		// GameObject.Find only finds active objects, so UI is switched on before the lookups and
		// off again after them.
		uis.SetActive (true);
		mfTitle		 = GameObject.Find ("UI/Sprite (Wave)").GetComponent<UISprite> ();
		mfNumber1	 = GameObject.Find ("UI/Sprite (Wave1)").GetComponent<UISprite> ();
		mfNumber10	 = GameObject.Find ("UI/Sprite (Wave10)").GetComponent<UISprite> ();
		uis.SetActive (false);
	}

	public void ShowWaveText (int currentLevel)
	{
		uis.SetActive (true);

		if (StagePropertie.GameMode == GHGlobal.GameMode.Stage) 
		{
			mfTitle.spriteName = stageSpriteName;
		}
		else 
		{
			mfTitle.spriteName = waveSpriteName;
		}

		// Splits the level into ones and tens digits: 37 gives 7 and 3.
		int mdwLevel1 = currentLevel % 10; 
		int mdwLevel2 = currentLevel / 10;


		switch (mdwLevel1)
		{
		case 0:
			mfNumber1.spriteName = mesh0;
			break;

		case 1:
			mfNumber1.spriteName = mesh1;
			break;

		case 2:
			mfNumber1.spriteName = mesh2;
			break;

		case 3:
			mfNumber1.spriteName = mesh3;
			break;

		case 4:
			mfNumber1.spriteName = mesh4;
			break;

		case 5:
			mfNumber1.spriteName = mesh5;
			break;

		case 6:
			mfNumber1.spriteName = mesh6;
			break;

		case 7: 
			mfNumber1.spriteName = mesh7;
			break;

		case 8:
			mfNumber1.spriteName = mesh8;
			break;

		case 9:
			mfNumber1.spriteName = mesh9;		
			break;
		}

		// Levels below 10 put the alpha1 sprite in the tens place instead of a zero digit.
		if (currentLevel >= 10)
		{
			switch (mdwLevel2)
			{
			case 0:
				mfNumber10.spriteName = mesh0;
				break;

			case 1:
				mfNumber10.spriteName = mesh1;
				break;

			case 2:
				mfNumber10.spriteName = mesh2;
				break;

			case 3:
				mfNumber10.spriteName = mesh3;
				break;

			case 4:
				mfNumber10.spriteName = mesh4;
				break;

			case 5:
				mfNumber10.spriteName = mesh5;
				break;

			case 6:
				mfNumber10.spriteName = mesh6;
				break;

			case 7: 
				mfNumber10.spriteName = mesh7;
				break;

			case 8:
				mfNumber10.spriteName = mesh8;
				break;

			case 9:
				mfNumber10.spriteName = mesh9;		
				break;
			}
		}
		else
		{
			mfNumber10.spriteName = "alpha1";
		}

		// MakePixelPerfect resizes each sprite to match the image just assigned to it.
		mfNumber1.MakePixelPerfect ();
		mfNumber10.MakePixelPerfect ();
	}

	public void HideWaveText ()
	{
		uis.SetActive (false);
		// Also moves the object to a height of 1000; ShowWaveText never moves it back.
		transform.position = new Vector3 (0f, 1000f, 0f);
	}
}
