/*
 * Shows an elapsed-time counter on a UI text while the object is active. StartStopTimer switches
 * the counter on or off and records Time.time at start and at stop. Update reads those stamps each
 * frame and writes the seconds and hundredths. Calling StartStopTimer(true) while it is already
 * running keeps the first start time, so the count does not restart.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirTimer : MonoBehaviour
{
    public Text textTimer;
    bool pause = true;

    bool run;

    float startTime;
    float endTime;
    float curTime;

    bool alreadyRunning;

    public void StartStopTimer(bool start)
    {
        if (start)
        {
            gameObject.SetActive(true);
            run = true;
            pause = false;
            if (!alreadyRunning)
            {
                alreadyRunning = true;
                startTime = Time.time;
            }
        }
        else
        {
            run = false;
            pause = true;
            endTime = Time.time;
            alreadyRunning = false;
            gameObject.SetActive(false);
        }
    }

    string curStrTime
    {
        set
        {
            textTimer.text = value;
        }
    }

    void Update()
    {
        if (pause)
        {
            textTimer.text = "00";
            return;
        }

        if (run)
        {
            curTime = Time.time - startTime;
        }
        else
        {
            curTime = endTime - startTime;
        }

        // Example: curTime = 75.34 gives seconds 15 and fraction 34. Minutes are dropped, so the
        // display wraps every 60 s.
        int seconds = ((int)curTime % 60);
        int fraction = (int)(curTime * 100) % 100;

        // The text is hidden while the whole seconds are 0. For example, both curTime 0.4 and
        // curTime 60.4 hide it.
        textTimer.enabled = seconds > .5f;
        curStrTime = string.Format("空中时间 {0:00}:{1:00}", seconds, fraction);
    }
}
