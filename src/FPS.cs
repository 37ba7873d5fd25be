/*
 * Shows a frames-per-second readout: Start launches a coroutine that loops forever, counting
 * frames over each one-second wait and writing the rounded rate into the assigned UI Text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {

    private int FramesPerSec;
    private string fps;
    private float frequency = 1.0f;
    public Text text;

    void Start()
    {
        StartCoroutine(FPSe());
    }

    IEnumerator FPSe()
    {
        for(; ; )
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Example: 58 frames over 1.02 seconds of real time gives 56.9, which is shown as
            // "FPS: 57".
            fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));
            text.text = fps;
        }
    }
}
