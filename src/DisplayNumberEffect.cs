/*
 * Writes a number into a label at a fixed child path, tints it, and restarts the child Animation
 * from the beginning.
 */
using UnityEngine;

public class DisplayNumberEffect : MonoBehaviour
{
    private UILabel numberSprite;
    private Animation childAnimation;

    private static readonly string numberPath = "Animation/scale/number";

    void Start()
    {
        this.childAnimation = this.GetComponentInChildren<Animation>();
        this.numberSprite = transform.FindChild(numberPath).GetComponent<UILabel>();
    }

    public void DisplayAnimation(int toNumber, Color color)
    {
        // The components are looked up again here, so the call works even if it comes before Start
        // has run.
        this.childAnimation = this.GetComponentInChildren<Animation>();
        this.numberSprite = transform.FindChild(numberPath).GetComponent<UILabel>();

        numberSprite.text = toNumber.ToString();
        numberSprite.color = color;
        childAnimation.Stop();
        childAnimation.Play();
    }
}
