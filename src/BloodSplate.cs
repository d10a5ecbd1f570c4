using UnityEngine;

public class BloodSplate : MonoBehaviour
{
	/// <summary>
	/// Parameterless, so it can be bound as an animation event or UI callback.
	/// </summary>
	public void Hide()
	{
		SetActive (false);
	}

	public void SetActive(bool state)
	{
		gameObject.SetActive (state);
	}
}
