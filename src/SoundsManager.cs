using UnityEngine;

public enum AudioClipType { Go, BumpBoost, CoinPickup, NitroPickup, FuelPickup, MagnetPickup, SparkPickup }

public class SoundsManager : MonoBehaviour
{
    public static SoundsManager Instance;
    public AudioSource source;
    /// <summary>
    /// One clip for each AudioClipType, in its order.
    /// </summary>
    public AudioClip[] clips;

    void Awake()
    {
        Instance = this;
    }

    public void PlayClip(AudioClipType type)
    {
        source.PlayOneShot(clips[(int)type]);
    }
}
