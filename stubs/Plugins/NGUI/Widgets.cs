// Stand-in for NGUI (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite, UITexture, UIAtlas,
// UIFont, UIPanel): widgets that hold the state the game writes and read it back; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Top,
		Left,
		Center,
	}

	// Written by the game directly (GHGlobal.Release) as well as through `material`.
	public Material mMat;

	Color mColor = Color.white;
	int mDepth;
	Pivot mPivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	// Sizing to the art's pixels needs sprite and texture data that placeholders have not got.
	public virtual void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	UIFont mFont;
	int mLineWidth;
	int mMaxLineCount;
	bool mEncoding = true;
	bool mShrinkToFit;

	// Null is stored as the empty string, so the text always reads back as a string.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int lineWidth
	{
		get { return mLineWidth; }
		set { mLineWidth = value; }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; }
	}

	public bool shrinkToFit
	{
		get { return mShrinkToFit; }
		set { mShrinkToFit = value; }
	}

	// Printed size in font-size units. There are no glyph metrics here, so every character is one
	// unit wide and every line one unit high; maxLineCount (when set) caps the line count.
	public virtual Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int width = 0;
			foreach (string line in lines)
				if (line.Length > width) width = line.Length;
			int height = lines.Length;
			if (mMaxLineCount > 0 && height > mMaxLineCount) height = mMaxLineCount;
			return new Vector2(width, height);
		}
	}

	// Returns str unchanged when it fits in `width` pixels at this label's scale; otherwise cuts it
	// and ends it with `add` so that the result fits. Widths use the one-unit-per-character measure
	// of relativeSize.
	public string LengthOverAddString(string str, string add, int width)
	{
		if (string.IsNullOrEmpty(str) || PrintedWidth(str) <= width)
			return str;
		add = add ?? "";
		int keep = str.Length;
		while (keep > 0 && PrintedWidth(str.Substring(0, keep) + add) > width)
			--keep;
		return str.Substring(0, keep) + add;
	}

	float PrintedWidth(string s)
	{
		float widest = 0f;
		foreach (string line in s.Split('\n'))
			if (line.Length > widest) widest = line.Length;
		return widest * Mathf.Abs(transform.localScale.x);
	}

	static readonly Regex UrlTag = new Regex(@"\[url=([^\]]*)\]");

	// The link ([url=...]) under a touch point. There is no glyph layout to hit-test against, so
	// the first link in the text is the one under the touch; with no link it returns null.
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Match m = UrlTag.Match(mText);
		return m.Success ? m.Groups[1].Value : null;
	}
}

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
	}

	string mSpriteName = "";
	UIAtlas mAtlas;
	float mFillAmount = 1f;
	Type mType = Type.Simple;
	bool mInvert;
	bool mGray;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// Fills from the other end.
	public bool invert
	{
		get { return mInvert; }
		set { mInvert = value; }
	}

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	// Greys the sprite out (true) or restores it (false).
	public void UseGray(bool gray)
	{
		mGray = gray;
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
}

public class UITexture : UIWidget
{
	public static Shader UnlitTransparentColored = Shader.Find("Unlit/Transparent Colored");

	Texture mTexture;
	Shader mShader;

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mShader; }
		set { mShader = value; }
	}
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
	}

	List<Sprite> mSprites = new List<Sprite>();

	public List<Sprite> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}
}

public class UIFont : MonoBehaviour
{
	int mSpacingY;
	Font mDynamicFont;

	public int verticalSpacing
	{
		get { return mSpacingY; }
		set { mSpacingY = value; }
	}

	public Font dynamicFont
	{
		get { return mDynamicFont; }
		set { mDynamicFont = value; }
	}

	public bool isDynamic
	{
		get { return mDynamicFont != null; }
	}

	// Nothing is cached for drawing, so there is nothing to rebuild.
	public void MarkAsDirty()
	{
	}
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
