using UnityEngine;
using UnityEngine.UI;
using ObraNor;

/// <summary>
/// Holds the run: the car, its boost timers, the camera, the HUD and the player's coins.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public static CarController currCar;
    public static bool reviveActive = false;
    /// <summary>
    /// The car carries its weapon.
    /// </summary>
    public static bool carFire = true;
    public static float tiltSentivity = 1;

    /// <summary>
    /// Seconds of each boost in BoosterType order; an equipped booster lasts twice as long.
    /// </summary>
    static readonly int[] boostValues = { 0, 5, 20, 8, 8 };
    static readonly bool[] equipped = new bool[boostValues.Length];

    public bool tutEnabled;
    public bool TitlControl;
    public LayerMask whatsGround;
    public CameraController cam;
    public CarController carPrefab;
    public Transform startPos;
    public GameObject destroyAnimPrefab;
    public Animator wiperAnim;

    public BoostTimer fuelTime, nitroTimer, magnetTimer, sparkTimer;
    /// <summary>
    /// Nitro, magnet and spark.
    /// </summary>
    public BoostTimer[] boostTimers;
    public AirTimer airTimer;

    public Text txtDistance, txtCoinsCollected;
    /// <summary>
    /// Every text that shows the balance.
    /// </summary>
    public Text[] txtCoins;
    public FBPlayFabManager fbPlayFab;
    public int coins;

    float distance;
    int coinsCollected;

    void Awake()
    {
        Instance = this;
        Coins = coins;
    }

    public static int GetBoostValue(BoosterType type)
    {
        return boostValues[(int)type] * (equipped[(int)type] ? 2 : 1);
    }

    public static void SetBoostData(BoosterType type, bool isEquipped)
    {
        equipped[(int)type] = isEquipped;
    }

    public float Distance
    {
        get { return distance; }
        set
        {
            distance = value;
            txtDistance.text = string.Format("{0} m", value);
        }
    }

    public int CoinsCollected
    {
        get { return coinsCollected; }
        set
        {
            coinsCollected = value;
            txtCoinsCollected.text = value.ToString();
        }
    }

    public int Coins
    {
        get { return coins; }
        set
        {
            coins = value;
            foreach (var txt in txtCoins)
            {
                txt.text = value.ToString();
            }
        }
    }

    internal void NewCar()
    {
        currCar = Instantiate(carPrefab, startPos.position, Quaternion.identity);
        CoinsCollected = 0;
    }

    public void UpdateBoostUI()
    {
        nitroTimer.ShowBoostTimer(currCar.NitroActive, 0);
        sparkTimer.ShowBoostTimer(currCar.SparkActive, 0);
        // Fuel does not burn while nitro runs, and its low-fuel warning waits until nitro ends.
        fuelTime.ShowBoostTimer(true, currCar.NitroActive ? 1 : 0);
        if (currCar.NitroActive)
        {
            UIManager.Instance.LowFuel = false;
        }
    }

    public void EndTimerBoost()
    {
        fuelTime.EndTimer();
        foreach (var timer in boostTimers)
        {
            timer.EndTimer();
        }
    }

    public void PlayWiperAnim()
    {
        wiperAnim.Play("Wipe");
        foreach (var blood in cam.bloodObj)
        {
            blood.Hide();
        }
    }

    /// <summary>
    /// Stops and hides the car where it is, so a continue can Reset it, and banks the run's coins
    /// and score.
    /// </summary>
    public void GameOver()
    {
        currCar.gameStarted = false;
        currCar.rb.velocity = Vector2.zero;
        currCar.gameObject.SetActive(false);
        Instantiate(destroyAnimPrefab, currCar.transform.position, Quaternion.identity);
        Coins += CoinsCollected;
        CoinsCollected = 0;
        fbPlayFab.UpdateScore((int)Distance);
    }
}
