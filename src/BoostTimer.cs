/*
 * Counts down one boost type and mirrors the remaining time on a fill bar and a percent label.
 * RunTimer sets the duration and unpauses. Update takes the elapsed time as Time.time minus
 * startTime, and while paused it pushes startTime forward by each frame's delta so the remaining
 * time stays frozen. When the count reaches zero it acts once: Fuel, and any type not listed, ends
 * the game, while nitro, spark and magnet switch off the car's flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostTimer : MonoBehaviour
{
    public BoosterType boostType;
    public Image bar;
    public Text txt;
    public Animator _anim;
    public CanvasGroup cG;

    private float curTime;
    private float startTime;
    private float timeAvailable;
    private bool calledOnce;

    private float _showTime;
    private bool pause = true;

    public void RunTimer(float t = 0) 
    {
        // A zero argument means the type's full boost value; the bar still divides by that full
        // value, so a 2 s run against a value of 10 starts at 20%.
        this.timeAvailable = (t != 0) ? t : GameManager.GetBoostValue(boostType);
        ResetTimer();
        pause = false;
    }

    public void ResetTimer() 
    {
        // Re-arms the one-shot expiry action and restarts the countdown from the full duration; a
        // fuel pickup calls this to refill.
        calledOnce = false;
        startTime = Time.time;
    }

    private void Update()
    {
        if (pause) 
        {
            startTime += Time.deltaTime;
            return;
        }
        curTime = Time.time - startTime;

        ShowTime = timeAvailable - curTime;

        if (ShowTime <= 0)
        {
            ShowTime = 0;
            if (!calledOnce) 
            {
                switch (boostType) 
                {
                    case BoosterType.Fuel:
                    default:
                        GameManager.Instance.GameOver();
                        break;
                    case BoosterType.NitroBoost:
                        GameManager.currCar.NitroActive = false;
                        break;
                    case BoosterType.Spark:
                        GameManager.currCar.SparkActive = false;
                        break;
                    case BoosterType.Magnet:
                        GameManager.currCar.MagnetActive = false;
                        break;
                }
                calledOnce = true;
            }
        }
    }
    private float ShowTime 
    {
        get { return _showTime; }
        set 
        {
            _showTime = value;
            var fill = _showTime / GameManager.GetBoostValue(boostType);
            bar.fillAmount = fill;
            if (boostType == BoosterType.Fuel)
            {
                UIManager.Instance.LowFuel = !GameManager.currCar.NitroActive && (fill < 0.3f);
            }
            txt.text = string.Format("{0}%", (int)(fill*100));
        }
    }

    public void SetActive(bool v) 
    {
        gameObject.SetActive(v);
    }

    public void ShowBoostTimer(bool show, int i) 
    {
        if (show && cG.alpha != 1) 
        {
            _anim.Play("in");
        }
        cG.alpha = show ? 1 : 0;
        if (boostType == BoosterType.Fuel) 
        {
            // For the fuel timer, the second argument also pauses it when it is 1 and resumes it
            // otherwise.
            pause = i == 1;
        }
    }

    public void EndTimer() 
    {
        pause = true;
        ShowTime = GameManager.GetBoostValue(boostType);
    }

    public void ResetTheTimer() 
    {
        pause = true;
        cG.alpha = 0;
        ShowTime = GameManager.GetBoostValue(boostType);
    }
}
