/*
 * Follows the car with an offset that grows as the car climbs while airborne, and slides the
 * background when a sky change is triggered. Each frame GetzZoom picks a target offset, and Update
 * eases the x and y of the offset, and the absolute z, toward it at speed per second.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraController : MonoBehaviour 
{
	public Transform bg;
	internal BloodSplate[] bloodObj;
	public Vector3 speed;
	Vector3 camOffset;
	Vector3 newPos;
	const string BLOOD_SPLATTER = "BloodSplatters";
	int indx;
	Vector3 targetVect;
	bool movingSky = false;

	private Vector3 defaultOffset = new Vector3(7, 3f, -15);
	/// <summary>
	/// Background heights indexed by SpawnManager.Instance.EnvIndex, so that index must stay within
	/// 0 to 6.
	/// </summary>
	private float[] yTrans = new float[] 
	{
		1.2f,
		1.2f,
		2f,
		2.5f,
		0.68f,
		0.68f,
		1.2f,
	};

	Vector3 TargetPos 
	{
		get {
			return GameManager.currCar.transform.position;
		}
	}
	
	private void Awake()
	{
		bloodObj = GetComponentsInChildren<BloodSplate>(true);
	}
	bool canZoomOut => !GameManager.currCar.IsGrounded && !GameManager.currCar.inCirStunt && GameManager.currCar.hitDistance > 2;
	void GetzZoom() 
	{
		if (canZoomOut)
		{
			// Height bands of 4 units, capped at 8: at y 14 the index is 3, giving offset (16,
			// -4.5, -30).
			indx = Mathf.Clamp(Mathf.FloorToInt(GameManager.currCar.transform.position.y / 4), 0, 8);
			targetVect.x = defaultOffset.x + indx * 3;
			targetVect.y = defaultOffset.y + indx * -2.5f;
			targetVect.z = defaultOffset.z + (indx * -5);
		}
		else 
		{
			targetVect = defaultOffset;
		}
	}

	void Update()
	{
		if (GameManager.currCar)
		{
			GetzZoom();
			camOffset.x = Mathf.MoveTowards(camOffset.x, targetVect.x, speed.x * Time.deltaTime);
			camOffset.y = Mathf.MoveTowards(camOffset.y, targetVect.y, speed.y * Time.deltaTime);
			newPos = TargetPos + camOffset;
			newPos.z = Mathf.MoveTowards(transform.position.z, targetVect.z, speed.z * Time.deltaTime);
			transform.position = newPos;
		}
	}

	public void ChangeSkyPosition() 
	{
		if (!movingSky) 
		{
			SpawnManager.Instance.SpawnNext();
			movingSky = true;
			StartCoroutine(MovePos(new Vector3(0, yTrans[SpawnManager.Instance.EnvIndex], 1f)));
		}
	}
	System.Collections.IEnumerator MovePos(Vector3 target)
	{
		float elapsedTime = 0;
		float delay = 5f;
		while (elapsedTime < delay)
		{
			// Lerps from the current position with a rising factor, so it eases out; the
			// assignment after the loop snaps to the exact target, and clearing movingSky allows
			// the next change.
			bg.localPosition = Vector3.Lerp(bg.localPosition, target, (elapsedTime / delay));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		bg.localPosition = target;
		movingSky = false;
	}
}
