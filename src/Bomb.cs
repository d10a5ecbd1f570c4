/*
 * A bomb that shows a warning while the current car approaches and blasts once when the car or a
 * wheel hits it. Blasted disables the collider, plays a sound, launches the car through
 * ExplosiveJump and, for mesh bombs, triggers the blast animation. alreadyBlasted blocks repeat
 * blasts until ResetData restores the position, the collider and the renderer.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public SpriteRenderer spRend;
    public BombType bmbType;
    
    public Collider2D mCollider;

    private const string CAR = "Car";
    private const string FRONT_WHEEL = "Wheel_Front";
    private const string BACK_WHEEL = "Wheel_Back";

    private Vector3 defPos;
    private Vector2 dist;
    private bool alreadyBlasted;

    void Awake()
    {
        defPos = transform.localPosition;
    }

	void FixedUpdate ()
	{
        if (GameManager.currCar)
        {
            dist = transform.position - GameManager.currCar.transform.position;
            // The warning shows while the bomb is between 0 and 50 units ahead of the car on x.
            // For example, 30 ahead shows it and 10 behind hides it.
            UIManager.Instance.ShowWarning(dist.x < 50 && dist.x > 0, 0);
        }
	}
    

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Matches any collider whose name contains Car, or either wheel by its exact name.
        if (collision.collider.name.Contains(CAR) ||
            collision.collider.name == FRONT_WHEEL ||
            collision.collider.name == BACK_WHEEL)
        {
            Blasted(0);
        }
    }

    public void Blasted(int index)
    {
        if (!alreadyBlasted)
        {
            SoundsManager.Instance.PlayClip(AudioClipType.BumpBoost);
            alreadyBlasted = true;
            mCollider.enabled = false;
            GameManager.currCar.ExplosiveJump(index);

            //animate based on type
            if (bmbType == BombType.BombMesh)
            {
                GetComponent<Animator>().SetTrigger("b");
            }
        }
    }

    public void BlastDone()
    {
        spRend.enabled = false;
    }

    void ResetData()
    {
        alreadyBlasted = false;
        transform.localPosition = defPos;
        mCollider.enabled = spRend.enabled = true;

        //animate based on type
        if (bmbType == BombType.BombMesh)
        {
            GetComponent<Animator>().Play("Idle");
        }
    }
}
