/*
 * Shows a full-screen tip panel. Init finds the child widgets, blacks out the background, builds
 * the tip name table, shows either the first tip or a title image, and then enables the collider.
 * Each OnClick picks a random tip different from the last one and swaps in its image and localized
 * text. The static instance points at the live window.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipImageWindow : MonoBehaviour
{
	public static TipImageWindow instance;
	private UITexture bgTexture;
	private UITexture tipImageTexture;
	private Text tipText;
	private Text tipText2;
	private Text tipText2Title;
	private string[] tipImageNames;
	private int previousNumber;
	private int randomNumber;
	private int tipImageCount = 11;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		// Clears the static reference only while it still points here, so a newer window's
		// registration is kept.
		if (instance == this)
		{
			instance = null;
		}

		GHGlobal.Release(tipImageTexture);
	}

	public void BundleIconLoad(UITexture IconTexture, string Bundle_Icon_Name, bool isExtra)
	{
		IconTexture.mainTexture = TG.GetIcon(Bundle_Icon_Name);

		if (isExtra)
		{
			IconTexture.shader = StagePropertie.UnlitTexture;
			IconTexture.color = Color.black;
		}
	}

	public void Init(bool isFIrstTip)
	{
		StagePropertie.RegisteUnload(this, false);

		bgTexture = transform.FindChild("Bg").GetComponent<UITexture>();
		tipText = transform.Find("TipText").GetComponent<Text>();
		tipText2 = transform.Find("TipText2").GetComponent<Text>();
		tipText2Title = transform.Find("TipText2Title").GetComponent<Text>();
		BundleIconLoad(bgTexture, "bgBlack", true);
		bgTexture.shader = StagePropertie.UnlitTexture;
		bgTexture.color = Color.black;

		tipImageTexture = transform.FindChild("Texture").GetComponent<UITexture>();
		// Builds the names TipImage1 through TipImage11 from a 0-based loop; OnClick indexes this
		// array, so it must be filled before any click.
		tipImageNames = new string[tipImageCount];
		for (int i = 0; i < tipImageCount; i ++)
		{
			tipImageNames[i] = string.Format("TipImage{0}", i + 1);
		}

		if (isFIrstTip)
		{
			BundleIconLoad(tipImageTexture, "tipImage0", false);
			tipText.text = GetLoc.Get("tipImage0");
			tipText2.text = string.Empty;
			tipText2Title.text = string.Empty;
		}
		else
		{
			tipImageTexture.mainTexture = TG.GetIcon("titleImage");
			tipText.text = string.Empty;
			tipText2.text = string.Empty;
			tipText2Title.text = string.Empty;
		}

		// Enabled last, after the widgets and name table are set, so clicks are accepted only once
		// OnClick has what it needs.
		GetComponent<Collider>().enabled = true;
	}

	private void OnClick()
	{
		do
		{
			// Integer Random.Range excludes its upper bound, so this yields 0 to tipImageCount - 2
			// (0 to 9 with 11). Because previousNumber starts at 0, the first click never picks
			// index 0.
			randomNumber = Random.Range(0, tipImageCount - 1);
		}
		while (previousNumber == randomNumber);
		previousNumber = randomNumber;
		// If this check fails, the image and texts stay as they were, though previousNumber has
		// already moved on.
		if (BundleManager.IsVersionAssetBundle(tipImageNames[randomNumber]))
		{
			tipImageTexture.mainTexture = TG.GetIcon(tipImageNames[randomNumber]);

			// Switches on the 1-based tip number. Tips with a title fill the second text pair and
			// clear the first.
			switch (randomNumber + 1)
			{
				case 8:
					tipText.text = string.Empty;
					tipText2.text = GetLoc.Get("tipImage8");
					tipText2Title.text = GetLoc.Get("_가디언진화");
					break;
				case 9:
					tipText.text = string.Empty;
					tipText2.text = GetLoc.Get("tipImage9");
					tipText2Title.text = GetLoc.Get("_가디언강화");
					break;
				case 13:
					tipText.text = string.Empty;
					tipText2.text = GetLoc.Get("tipImage13");
					tipText2Title.text = GetLoc.Get("_플러스강화");
					break;
				default:
					tipText.text = GetLoc.Get(string.Format("tipImage{0}", randomNumber + 1));
					tipText2.text = string.Empty;
					tipText2Title.text = string.Empty;
					break;
			}
		}
	}
}
