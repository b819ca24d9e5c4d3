/*
 * While the object is pressed, sends OnClick to its own components once per interval, timed in
 * real time so time scale has no effect. Pressing restarts the timer; with interval 0.25 the first
 * repeat fires on the first frame after 0.25 s.
 */
using UnityEngine;

/// <summary>
/// 반복 버튼
/// </summary>
public class RepeatButton : MonoBehaviour
{
    public float interval = 0.25f;

    private bool mIsPressed = false;
    private float mNextClick = 0f;
    
    void OnPress(bool isPressed) 
    { 
        mIsPressed = isPressed;
        mNextClick = Time.realtimeSinceStartup + interval;
    }

    // 압력 체크
    void Update() 
    {
        if (mIsPressed && Time.realtimeSinceStartup > mNextClick) 
        {
            mNextClick = Time.realtimeSinceStartup + interval;
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
