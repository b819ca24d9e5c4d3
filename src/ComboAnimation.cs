/*
 * Drives the combo counter popups: a small blue or red combo and a big red combo, each under its
 * own child animation. Each show call updates a number label and sprite, makes them opaque white
 * and restarts the animation. It then starts a coroutine that later tweens both to transparent
 * white. Child components are found by path on first use and cached.
 */
using Client;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboAnimation : MonoBehaviour
{
    private UILabel numberLabel;
    private UILabel bigNumberLabel;
    private Animation comboAnimation;
    private Animation BigComboAnimation;

    private UISprite comboSprite;
    private UISprite BigComboSprite;

    private bool initPrefab;

    /// <summary>
    /// White with zero alpha, the target colour of every fade.
    /// </summary>
    Color transWhite = new Color(1f,1f,1f,0f);

    void Awake()
    {
         InitPrefab();
    }

    public void InitInstance()
    {
    }

    /// <summary>
    /// Activates the object on every call, so showing a combo makes a hidden popup visible again;
    /// the child lookups run only once. The paths must match the prefab hierarchy.
    /// </summary>
    private void InitPrefab()
    {
        gameObject.SetActive(true);
        if (initPrefab == false)
        {
            this.initPrefab = true;
            this.numberLabel = transform.FindChild("SmallAnimation/SmallCombo/number").GetComponent<UILabel>();
            this.bigNumberLabel = transform.FindChild("BigAnimation/BigCombo/number").GetComponent<UILabel>();
            this.comboAnimation = transform.FindChild("SmallAnimation").GetComponent<Animation>();
            this.BigComboAnimation = transform.FindChild("BigAnimation").GetComponent<Animation>();
            this.comboSprite = transform.FindChild("SmallAnimation/SmallCombo/ComboSprite").GetComponent<UISprite>();
            this.BigComboSprite = transform.FindChild("BigAnimation/BigCombo/ComboSprite").GetComponent<UISprite>();
        }

    }

   public void BlueComboAni(string number)
   {
       InitPrefab() ;
       numberLabel.font = AtlasInfo.uiFontMap["comboNumberBlue".ToLower()];
       numberLabel.text = number.ToString();
       // Resetting to opaque white undoes any fade left by the previous combo.
       numberLabel.color = Color.white;
       comboSprite.color = Color.white;
       comboSprite.spriteName = "zTextCombo";
       comboAnimation.Stop();
       // Stopping the pending fade by name before starting a new one restarts the 2.7 s timer, so
       // rapid combos stay visible.
       StopCoroutine("TransparentSmallCombo");
       comboAnimation.Play();
       StartCoroutine("TransparentSmallCombo");
   }

   public void RedComboAni(string number)
   {
       InitPrefab();
       numberLabel.font = AtlasInfo.uiFontMap["comboNumberRed".ToLower()];
       numberLabel.text = number.ToString();
       numberLabel.color = Color.white;
       comboSprite.color = Color.white;
       comboSprite.spriteName = "zTextRedCombo";
       comboAnimation.Stop();
       StopCoroutine("TransparentSmallCombo");
       comboAnimation.Play();
       StartCoroutine("TransparentSmallCombo");
   }

   public void BigRedComboAni(string number)
   {
       InitPrefab();

       bigNumberLabel.color = Color.white;
       BigComboSprite.color = Color.white;
       bigNumberLabel.text = number.ToString();

       // The big popup's fade coroutine is not stopped first, so a fade started by an earlier call
       // still fires 1 s after that call.
       BigComboAnimation.Stop();
       BigComboAnimation.Play();
       StartCoroutine("TransparentBigCombo");
   }

   IEnumerator TransparentBigCombo()
   {
       yield return new WaitForSeconds(1.0f);
       InitPrefab();
       TweenColor.Begin(bigNumberLabel.gameObject, 0.3f, transWhite);
       TweenColor.Begin(BigComboSprite.gameObject, 0.3f, transWhite);
   }

   IEnumerator TransparentSmallCombo()
   {
       yield return new WaitForSeconds(2.7f);
       InitPrefab();
       TweenColor.Begin(comboSprite.gameObject, 0.1f, transWhite);
       TweenColor.Begin(numberLabel.gameObject, 0.1f, transWhite);
   }

}
