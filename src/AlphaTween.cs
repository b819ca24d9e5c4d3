/*
 * Pulses the attached UISprite's white color by stepping alpha 0.05 per frame between 0 and 1,
 * then holds it at full alpha for a short pause after each fade-in.
 */
using UnityEngine;

public class AlphaTween : MonoBehaviour
{
    UISprite sprite;
    Color animateColor;
    bool goingUp = false;
    bool isNeedDelay = false;
    int delayCount = 0;
    float vMmount = 0.05f;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    void Start()
    {
        animateColor = new Color(1, 1, 1, 0);
    }

    void Update()
    {
        if (isNeedDelay)
        {
            delayCount++;
            // The count restarts at 0 and is raised before this check, so the hold lasts 31
            // frames.
            if (delayCount > 30)
            {
                isNeedDelay = false;
            }
            return;
        }

        if (goingUp)
        {
            animateColor.a += vMmount;
            if (animateColor.a >= 1)
            {
                goingUp = false;
                isNeedDelay = true;
                delayCount = 0;
            }
        }
        else
        {
            // Alpha starts at 0, so the first frame sets it to -0.05 before turning upward.
            animateColor.a -= vMmount;
            if (animateColor.a <= 0)
            {
                goingUp = true;
            }
        }

        sprite.color = animateColor;
    }
}
