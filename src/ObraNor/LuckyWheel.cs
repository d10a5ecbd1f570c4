using UnityEngine;
using UnityEngine.UI;

namespace ObraNor
{
    /// <summary>
    /// Spins to a random sector once its intro ends, shows the sector's coin prize and pays it out.
    /// </summary>
    public class LuckyWheel : MonoBehaviour
    {
        public static LuckyWheel Instance;
        public Transform wheel;
        /// <summary>
        /// Coins of each sector, clockwise from the top.
        /// </summary>
        public int[] prizes;
        public GameObject endDialog;
        public Text txtPrize;
        public CoinAnim coinAnim;
        public float spinTime = 3;
        int prize;

        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
            endDialog.SetActive(false);
        }

        public void StartSpin()
        {
            StartCoroutine(Spin(Random.Range(0, prizes.Length)));
        }

        System.Collections.IEnumerator Spin(int sector)
        {
            // Three whole turns, then on to the sector.
            float angle = 360 * 3 + sector * 360f / prizes.Length;
            for (float t = 0; t < spinTime; t += Time.deltaTime)
            {
                wheel.localRotation = Quaternion.Euler(0, 0, -angle * t / spinTime);
                yield return null;
            }
            wheel.localRotation = Quaternion.Euler(0, 0, -angle);
            prize = prizes[sector];
            txtPrize.text = prize.ToString();
            endDialog.SetActive(true);
        }

        public void CollectedCoins()
        {
            coinAnim.StartAnim(0, () =>
            {
                GameManager.Instance.Coins += prize;
                UIManager.Instance.ShowScreen((int)Screens.MainMenu);
            });
        }
    }
}
