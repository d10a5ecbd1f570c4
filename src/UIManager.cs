using UnityEngine;
using UnityEngine.UI;

public enum Screens { MainMenu, HUD, Boosters, LuckyWheel, Leaderboard, Invite }

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    /// <summary>
    /// One object for each of Screens, in its order.
    /// </summary>
    public GameObject[] screens;
    public GameObject countdown;
    /// <summary>
    /// Warning icons; 0 is the bomb ahead.
    /// </summary>
    public GameObject[] warnings;
    public GameObject lowFuel;
    public Text txtFlip, txtLanding;
    float[] warnedAt;

    void Awake()
    {
        Instance = this;
        warnedAt = new float[warnings.Length];
    }

    void Start()
    {
        ShowScreen((int)Screens.MainMenu);
    }

    public void ShowScreen(int screen)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].SetActive(i == screen);
        }
    }

    /// <summary>
    /// True starts a new run from the start; false continues the run with the same car.
    /// </summary>
    public void StartGame(bool newGame)
    {
        if (newGame)
        {
            GameManager.Instance.NewCar();
            SpawnManager.Instance.LayOut();
        }
        else
        {
            GameManager.currCar.Reset();
        }
        ShowScreen((int)Screens.HUD);
        countdown.SetActive(true);
        countdown.GetComponent<Animator>().Play("Countdown");
        GameManager.currCar.StartTheGame();
    }

    /// <summary>
    /// Every bomb reports each step, so the icon stays while any of them has shown it this step.
    /// </summary>
    public void ShowWarning(bool show, int i)
    {
        if (show)
        {
            warnedAt[i] = Time.time;
        }
        warnings[i].SetActive(warnedAt[i] == Time.time);
    }

    public bool LowFuel
    {
        set { lowFuel.SetActive(value); }
    }

    public void ShowFlipText(bool front)
    {
        txtFlip.text = front ? "Front Flip" : "Back Flip";
        txtFlip.gameObject.SetActive(true);
    }

    /// <summary>
    /// Grades the landing by how far the car is from level, whatever turns it made.
    /// </summary>
    public void ShowLandingText(float rotation)
    {
        float tilt = rotation % 360;
        if (tilt > 180)
        {
            tilt = 360 - tilt;
        }
        txtLanding.text = tilt < 15 ? "Perfect Landing" : tilt < 45 ? "Good Landing" : "Bad Landing";
        txtLanding.gameObject.SetActive(true);
    }
}
