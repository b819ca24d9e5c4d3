/*
 * Plays an opening slideshow of five images with localized captions, cross-fading a black overlay
 * between slides while a second coroutine pulses the alpha of the LoadingText panel. Init finds
 * the child components, registers with StagePropertie and starts both coroutines. The coroutines
 * share isTextPlaying, which the slideshow clears at the end to stop the pulse. The isSkip flag
 * cuts the current timed wait short and is reset after each wait. When the sequence finishes,
 * isAnimationEnd becomes true and the object deactivates; the attribute class supplies the prefab
 * name and parent path strings for the singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OpeningStoryAttribute : GHSingletonAttribute
{
    public override string PrefabName
    {
        get
        {
            return "OpeningStory";
        }
    }
    public override string OrigianlPath
    {
        get
        {
            return "TermsUIPrefab/Camera/Panel/MiddleAnchor";
        }
    }
}


public class OpeningStory : GHSingleton<OpeningStory, OpeningStoryAttribute>
{
    UISprite blackSprite;
    UITexture openingImage;

    Text openingText;

    UIPanel PlayOpeningPanel;

    /// <summary>
    /// When true, ends the current timed wait early; the slideshow resets it to false after every
    /// wait, so one skip affects only one phase.
    /// </summary>
    bool isSkip;
    /// <summary>
    /// Set to false once localization is ready and to true just before the object deactivates, so
    /// callers can poll it for completion.
    /// </summary>
    public bool isAnimationEnd = false;

    
    /// <summary>
    /// Keeps Animation_Text_Alpha looping until AnimaionCo clears it after the last slide, at which
    /// point the panel alpha is zeroed.
    /// </summary>
    bool isTextPlaying=true;

    /// <summary>
    /// Releases the opening texture through GHGlobal and clears the singleton reference.
    /// </summary>
    void Destroy()
    {
        GHGlobal.Release(this.openingImage);
        instance = null;
    }

    // Init.
    public void Init()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("OpeningStory Init");
        }
        Transform tempTransform;

        // The OpeningImage, LoadingText and OpeningText children are expected under this
        // transform; LoadingText and OpeningText are dereferenced directly.
        tempTransform = transform.FindChild("OpeningImage");
        PlayOpeningPanel = transform.FindChild("LoadingText").GetComponent<UIPanel>();
        openingText = transform.FindChild("OpeningText").GetComponent<Text>();

        if (tempTransform)
        {
            openingImage = tempTransform.GetComponent<UITexture>();
        }
        UIStretch iUIStretch = tempTransform.GetComponent<UIStretch>();
        iUIStretch.enabled = true;
        tempTransform = transform.FindChild("BlackSprite");

        if (tempTransform)
        {
            blackSprite = tempTransform.GetComponent<UISprite>();
        }

        StagePropertie.RegisteUnload(this, false, null);

        // Both coroutines run side by side, and AnimaionCo ends the text pulse through
        // isTextPlaying.
        StartCoroutine(this.AnimaionCo());
        StartCoroutine(this.Animation_Text_Alpha());
    }

    IEnumerator AnimaionCo()
    {
        // The caption is blanked first so no stale text shows while localization loads.
        openingText.text = string.Empty;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("Localization.instance={0}, GetLoc.loc={1}",
            Localization.instance, GetLoc.loc));
        }


        // Waits frame by frame until the localization object and its current language exist,
        // because every caption comes from GetLoc.Get.
        while (GetLoc.loc == null || GetLoc.loc.currentLanguage == null)
        {
            yield return null;
        }

        isAnimationEnd = false;



        // Each slide shows for up to 6 seconds and then fades over 2; with no skips, five slides
        // plus the final fade take 5*(6+2)+2 = 42 seconds after localization is ready.
        float showStringTime = 6f;
        float hideStringTme = 2f;

        // The overlay moves between transparent black (alpha 0), which reveals the image, and
        // opaque black (alpha 1), which covers it.
        Color trColor = new Color(0f, 0f, 0f, 0f);
        Color blackColor = new Color(0f, 0f, 0f, 1f);

        
        
        openingImage.mainTexture = TG.GetIcon("introImage01");
        openingText.text = GetLoc.Get("오프닝텍스트_1");
        blackSprite.gameObject.SetActive(true);
        // A duration of 0 applies the transparent overlay and the white text at once for the first
        // slide.
        TweenColor.Begin(blackSprite.gameObject, 0f, trColor);
        TweenColor.Begin(openingText.gameObject, 0f, Color.white);

        float lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < showStringTime))
        {
            yield return null;
        }


        isSkip = false;

        // The overlay darkens and the caption fades out together over 2 seconds.
        TweenColor.Begin(blackSprite.gameObject, 2f, blackColor);
        TweenColor.Begin(openingText.gameObject, 2f, trColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < hideStringTme))
        {
            yield return null;
        }

        // Sets full black directly in case a skip ended the wait before the 2-second tween
        // finished, so the texture swap happens behind the overlay.
        blackSprite.color = blackColor;

        isSkip = false;
        openingImage.mainTexture = TG.GetIcon("introImage02");
        openingText.text = GetLoc.Get("오프닝텍스트_2");
        TweenColor.Begin(blackSprite.gameObject, 2f, trColor);
        TweenColor.Begin(openingText.gameObject, 2f, Color.white);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < showStringTime))
        {
            yield return null;
        }

        isSkip = false;

        TweenColor.Begin(blackSprite.gameObject, 2f, blackColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < hideStringTme))
        {
            yield return null;
        }

        isSkip = false;

        blackSprite.color = blackColor;

        // From slide three on, the caption colour is not tweened, so it stays at the white reached
        // during slide two's fade-in.
        openingImage.mainTexture = TG.GetIcon("introImage03");
        openingText.text = GetLoc.Get("오프닝텍스트_3");
        TweenColor.Begin(blackSprite.gameObject, 2f, trColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < showStringTime))
        {
            yield return null;
        }
        isSkip = false;
        TweenColor.Begin(blackSprite.gameObject, 2f, blackColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < hideStringTme))
        {
            yield return null;
        }

        isSkip = false;

        blackSprite.color = blackColor;

        openingImage.mainTexture = TG.GetIcon("introImage04");
        openingText.text = GetLoc.Get("오프닝텍스트_4");
        TweenColor.Begin(blackSprite.gameObject, 2f, trColor);
        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < showStringTime))
        {
            yield return null;
        }
        isSkip = false;
        TweenColor.Begin(blackSprite.gameObject, 2f, blackColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < hideStringTme))
        {
            yield return null;
        }

        isSkip = false;

        blackSprite.color = blackColor;

        openingImage.mainTexture = TG.GetIcon("introImage05");
        openingText.text = GetLoc.Get("오프닝텍스트_5");
        TweenColor.Begin(blackSprite.gameObject, 2f, trColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < showStringTime))
        {
            yield return null;
        }
        isSkip = false;
        TweenColor.Begin(blackSprite.gameObject, 2f, blackColor);

        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < hideStringTme))
        {
            yield return null;
        }

        isSkip = false;

        blackSprite.color = blackColor;

        openingText.text = " ";


        openingImage.enabled = false;

        // The TipImageWindow instance must exist at this point; it is initialized while the
        // overlay is still opaque.
        TipImageWindow.instance.Init(true);

        yield return null;


        TweenColor.Begin(blackSprite.gameObject, 2f, new Color(0f, 0f, 0f, 0f));
        // Stops the alpha pulse as the overlay begins to clear.
        isTextPlaying = false;
        lastTime = Time.time;
        while (!isSkip && ((Time.time - lastTime) < hideStringTme))
        {
            yield return null;
        }


        isAnimationEnd = true;
        // Deactivating the GameObject also stops any coroutines still running on this component.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Ping-pongs the panel alpha by 0.02 per frame: at or below 0.1 it starts rising and at or
    /// above 1 it starts falling, so 0.1 to 1 takes 45 frames each way, about 90 frames per cycle.
    /// </summary>
    IEnumerator Animation_Text_Alpha()
    {
        bool isalphaplus = false;
        while (isTextPlaying)
        {
            if (PlayOpeningPanel.alpha <= 0.1f)
            {
                isalphaplus = true;
            }

            else if (PlayOpeningPanel.alpha >= 1f)
            {
                isalphaplus = false;
            }
            if (isalphaplus)
            {
                PlayOpeningPanel.alpha += 0.02f;
            }
            else
            {
                PlayOpeningPanel.alpha -= 0.02f;
            }

            yield return null;
        }

        // The panel is hidden completely once the loop ends.
        PlayOpeningPanel.alpha = 0;
    }

    void MessageSkip()
    {
    }
}
