/*
 * Moves a bird back and forth along x between two marker transforms. Each frame it steps at most
 * speed units toward the current target. It reverses once its x, read before the step, equals the
 * target's x, and isRight mirrors the sprite.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{

    public Transform pointA, pointB;
    Vector3 pointAPosition;
    Vector3 pointBPosition;
	
	public Transform bird;
	
	bool _isRight;

    public bool isRight
    {
        get
        {
            return _isRight;
        }

        set
        {
            _isRight = value;
            // Scale x is 1 when heading right and -1 when heading left.
            bird.localScale = new Vector3(_isRight ? 1 : -1, 1, 1);
        }
    }
	
	public float speed = .3f;

    // Use this for initialization
    void Start()
    {

        pointAPosition = new Vector3(pointA.position.x, 0, 0);
		pointBPosition = new Vector3(pointB.position.x, 0, 0);

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 birdPos = new Vector3(bird.position.x, 0, 0);
        
        if (isRight)
        {
			// speed is a distance per frame and is not scaled by deltaTime.
			bird.position = Vector3.MoveTowards(bird.position, pointB.position, speed);

            if (birdPos.Equals(pointBPosition))
            {
                isRight = false;
            }
        }
        else
        {
			bird.position = Vector3.MoveTowards(bird.position, pointA.position, speed);

            if (birdPos.Equals(pointAPosition))
            {
                isRight = true;
            }
        }

    }
}
