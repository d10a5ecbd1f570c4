/*
 * Fires a hit-scan shot: Shoot casts a 5-unit ray from the child Fire Point along its right
 * direction and spawns a bullet trail and a short muzzle flash at most effectSpawnRate times per
 * second. It sends DecreaseHealth to any hit collider whose name contains Zombie. Awake must find
 * the Fire Point child, since Shoot reads it.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public LayerMask whatToHit;

	public Transform BulletTrailPrefab;
	public Transform MuzzleFlashPrefab;
	
	Transform firePoint;
	float timeToSpawnEffect = 0;

    public float effectSpawnRate = 10;

	void Awake ()
	{
        // Assigning the Fire point that's a child of the gun fire 
        firePoint = transform.Find("Fire Point");
        if (firePoint == null)
        {
          Debug.LogError("Fire Point not assigned");
        }
	}
    public void Shoot()
    {

        // Bullet Position
        Vector2 firePointPosition = new Vector2(firePoint.position.x, firePoint.position.y);
        // The ray points where the fire point faces (its right), up to 5 units.
        RaycastHit2D hit = Physics2D.Raycast(firePointPosition, firePoint.right, 5, whatToHit);
        if (Time.time >= timeToSpawnEffect)
        {
            Effect();
            // At the default rate of 10 the next effect may spawn 0.1 s later; shots in between
            // still raycast.
            timeToSpawnEffect = Time.time + 1 / effectSpawnRate;
        }
        Debug.DrawLine(firePointPosition, firePointPosition + (Vector2)firePoint.right * 50, Color.blue);
        if (hit.collider != null && hit.collider.name.Contains("Zombie"))
        {
            hit.collider.SendMessage("DecreaseHealth");
        }
    }
    void Effect()
    {
        // Trail
        Instantiate(BulletTrailPrefab, firePoint.position, firePoint.rotation);
        // Muzzle flash
        Transform clone = Instantiate(MuzzleFlashPrefab, firePoint.position, firePoint.rotation);
        // Parented so the flash follows the gun, with a random 0.8 to 1.2 scale and a 0.02 to 0.04
        // s life.
        clone.parent = firePoint;
        float size = Random.Range(0.8f, 1.2f);
        clone.localScale = size * Vector2.one;
        Destroy(clone.gameObject, Random.Range(0.02f, 0.04f));
    }
}
