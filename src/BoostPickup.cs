/*
 * A track pickup that, when a Player-tagged collider enters its trigger, applies its boost type
 * through GameManager, the car or the fuel timer and plays a pickup sound. After that it hides its
 * sprite and collider instead of being destroyed. Coins are pulled toward the car while the magnet
 * is on. ResetData, reached through Env.ResetPos's broadcast, puts the pickup back at its starting
 * local position and shows it again.
 */
using UnityEngine;

public class BoostPickup : MonoBehaviour
{
    internal SpriteRenderer spriteRend;
    internal Collider2D col;
    public BoosterType boostType;

    /// <summary>
    /// Local position captured in Awake so ResetData can undo a magnet pull.
    /// </summary>
    private Vector3 defPos;

    private void Awake() 
    {
        defPos = transform.localPosition;
        if (spriteRend == null) 
        {
            spriteRend = GetComponent<SpriteRenderer>();
        }
        col = GetComponent<Collider2D>();
        // Starts disabled so FixedUpdate's magnet check only runs while a camera renders the
        // pickup; OnBecameVisible and OnBecameInvisible toggle it.
        enabled = false;
    }

    private void OnBecameVisible()
    {
        enabled = true;
    }

    private void OnBecameInvisible()
    {
        enabled = false;
    }

    private void FixedUpdate() 
    {
        if (GameManager.currCar && boostType == BoosterType.Coin && GameManager.currCar.MagnetActive && Vector2.Distance(transform.position, GameManager.currCar.transform.position) < 7)
        {
            // Moves 35 units per second toward the car once it is within 7 units; at a 0.02 s step
            // that is 0.7 units per step.
            transform.position = Vector3.MoveTowards(transform.position, GameManager.currCar.transform.position, Time.deltaTime*35);
        }
    }

    void OnTriggerEnter2D(Collider2D collision) 
    {
        if (collision.tag == "Player") 
        {
            switch (boostType) 
            {
                case BoosterType.Coin:
                    GameManager.Instance.CoinsCollected++;
                    SoundsManager.Instance.PlayClip(AudioClipType.CoinPickup);
                    break;
                case BoosterType.NitroBoost:
                    GameManager.currCar.EquipNitro();
                    SoundsManager.Instance.PlayClip(AudioClipType.NitroPickup);
                    break;
                case BoosterType.Fuel:
                    GameManager.Instance.fuelTime.ResetTimer();
                    SoundsManager.Instance.PlayClip(AudioClipType.FuelPickup);
                    break;
                case BoosterType.Magnet:
                    GameManager.currCar.MagnetActive = true;
                    SoundsManager.Instance.PlayClip(AudioClipType.MagnetPickup);
                  break;
                case BoosterType.Spark:
                    GameManager.currCar.SparkActive = true;
                    SoundsManager.Instance.PlayClip(AudioClipType.SparkPickup);
                    break;
                default:
                  break;
            }
            spriteRend.enabled = false;
            col.enabled = false;
        }
    }

    void ResetData() {
        transform.localPosition = defPos;
        spriteRend.enabled = true;
        col.enabled = true;
    }
}
