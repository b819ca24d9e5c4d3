/*
 * Plays a number popup. Awake caches the child Animation, the number label and an optional
 * addNumber label from fixed child paths. Each PlayChildAnimation overload sets text and colour,
 * then restarts the animation.
 */
using System;
using UnityEngine;


public class UINumberLabel : MonoBehaviour {


	public int number;
	public Color color;
	public UIFont font1, font2;
	private UILabel numberSprite;
	private UILabel addNumberSprite;
	private Animation childAnimation;

	void Awake() {
		childAnimation = GetComponentInChildren<Animation>();
        numberSprite = transform.FindChild("Animation/scale/number").GetComponent<UILabel>();

        if(transform.FindChild("Animation/scale/addNumber") != null)
            addNumberSprite = transform.FindChild("Animation/scale/addNumber").GetComponent<UILabel>();
	}

    void Start()
    {

    }
	
	public void PlayChildAnimation(string number) {
        PlayChildAnimation(number, numberSprite.color);
	}
	
	public void PlayChildAnimation(string number, Color color) {
		numberSprite.text = number;
        numberSprite.color = color;

        // Clears the secondary label so text from an earlier four-argument call does not linger.
        if (addNumberSprite != null)
            addNumberSprite.text = String.Empty;
		
        // Stopping first makes Play start the clip from the beginning even if it is still running.
        childAnimation.Stop();
		childAnimation.Play();
	}


    /// <summary>
    /// Requires the addNumber child, since addNumberSprite is used here without a null check.
    /// </summary>
    public void PlayChildAnimation(string number, Color color,
        string addNumber, Color addNumberColor)
    {
        numberSprite.text = number;
        numberSprite.color = color;
        addNumberSprite.text = addNumber;
        addNumberSprite.color = addNumberColor;

        childAnimation.Stop();
        childAnimation.Play();
    }
}
