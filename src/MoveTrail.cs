using UnityEngine;

public class MoveTrail : MonoBehaviour
{
    int rotSpeed;
    public int moveSpeed = 230;
    public void Awake()
    {
        // Changing the sprite sorting layer from Inspecctor within the Prefab is causing issues
        // So we need to change the required property via Script.
        this.GetComponent<Renderer>().sortingLayerName = "Foreground";
        // Spin is half the move speed, e.g. 230 gives 115.
        rotSpeed = moveSpeed / 2;
    }

	void Update () 
	{
		transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
		transform.Rotate(Vector3.back * Time.deltaTime * rotSpeed);
		// Calling this every frame still leaves the trail at most 0.9 seconds.
		Destroy(gameObject, 0.9f);
	}
}
