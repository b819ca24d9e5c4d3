/*
 * Shows an FPS readout in a GUIText, averaged over updateInterval seconds, with a rolling log of
 * at most MAXLOGCOUNT messages appended below it. Awake makes the first instance the static one,
 * and AddLogS routes messages through it. Start sets the target frame rate and disables the
 * component when no GUIText is attached.
 */
using UnityEngine;

using System.Collections.Generic;


public class HUDFPS : MonoBehaviour
{
    public static HUDFPS instance;

    public float updateInterval = 0.5f;
    public int targetFrameRate = 60;

    float accum = 0.0f; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    public List<string> logStrings = null;
    public string logString;
    public const int MAXLOGCOUNT = 20;

    bool showToggle = true;

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            logStrings = null;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            logStrings = new List<string>();
        }
        else
        {
            Debug.Log("already instance Init");
        }

    }
    
    // Use this for initialization
    void Start()
    {
        calculateAllMonster();
        Application.targetFrameRate = targetFrameRate;

        if (!GetComponent<GUIText>())
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    /// <summary>
    /// When no instance exists, the message is dropped silently.
    /// </summary>
    public static void AddLogS(string logMessage)
    {
        if (instance == null)
        {
            return;
        }

        if (instance == null)
        {
            return;
        }
        instance.AddLog(logMessage);

    }

    private void AddLog(string logMessage)
    {
        logStrings.Add(logMessage);
        logString = "\n";

        // Adding a 21st entry removes the oldest, so at most 20 are kept.
        if (logStrings.Count > HUDFPS.MAXLOGCOUNT)
        {
            logStrings.RemoveAt(0);
        }
        // Each pass puts the next entry in front: with logs A then B the text becomes "B\nA\n\n",
        // so the newest message comes first.
        foreach (string log in logStrings)
        {
            logString = string.Format("{1}\n{0}", logString, log);
        }

    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds TimeScale divided by frame time; at TimeScale 1 and 0.02 s frames each
        // adds 50, so the average reads 50.
        accum += GHGlobal.TimeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS / {1}", fps, Application.targetFrameRate);
            GetComponent<GUIText>().text = format;

            // Under 10 FPS shows red, 10 up to under 30 shows yellow, and 30 or more shows white.
            if (fps < 10)
            {
                GetComponent<GUIText>().material.color = Color.red;
            }
            else if (fps < 30)
                GetComponent<GUIText>().material.color = Color.yellow;
            else
            {
                GetComponent<GUIText>().material.color = Color.white;
            }
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
            // The log is appended only when an interval ends, so a new message appears at the next
            // refresh.
            GetComponent<GUIText>().text += logString;
        }
        if (Input.GetKeyDown(KeyCode.Tab)) showToggle = !showToggle;

    }

    void calculateAllMonster()
    {

    }

}
