/*
 * Shows a frames-per-second readout at the top of the screen. Update counts frames and elapsed
 * time, and about every fpsMeasuringDelta seconds turns them into a whole-number rate. OnGUI draws
 * the last formatted string on each GUI pass.
 */
using System;
using UnityEngine;

public class FpsShow : MonoBehaviour
{
    private const string TAG = "fps";

    private float timePassed;
    private int m_FrameCount = 0;
    private int m_FPS = 60;
    /// <summary>
    /// Length of each measuring window in seconds; a window closes on the first frame whose running
    /// total passes it.
    /// </summary>
    public float fpsMeasuringDelta = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        timePassed = 0f;
        mGUIStyle = new GUIStyle();
        mGUIStyle.normal.background = null;
        mGUIStyle.normal.textColor = new Color (1.0f, 0.5f, 0.0f);
        mGUIStyle.fontSize = 40;
        mFPSString = "FPS:0";
    }

    // Update is called once per frame
    void Update()
    {
        m_FrameCount = m_FrameCount + 1;
        timePassed = timePassed + Time.deltaTime;

        if (timePassed > fpsMeasuringDelta)
        {
            // Frames divided by elapsed time, rounded down: 31 frames in 0.51 s gives 60.78, shown
            // as 60.
            int fps = (int)Math.Floor(m_FrameCount / timePassed);
            timePassed = 0f;
            m_FrameCount = 0;

            // The string is rebuilt only when the whole-number rate differs from the last one
            // stored.
            if (fps != m_FPS)
            {
                m_FPS = fps;
                mFPSString = String.Format("FPS:{0}", m_FPS);
            }
        }
    }

    GUIStyle mGUIStyle;
    string mFPSString;
    void OnGUI()
    {
        // Uses integer half width minus 40, so on a 1920-pixel screen the label starts at x 920 on
        // the top edge.
        GUI.Label(new Rect(Screen.width/2 - 40,0,200,200), mFPSString, mGUIStyle);
    }
}
