using UnityEngine;

public class RotateUIElementSine : MonoBehaviour 
{
	/// <summary>
	/// The rotation speed.
	/// </summary>
	public float rotationSpeed;
	public float magnitude;

	private Vector3 origin;

	void Start ()
	{
		// The starting angle is captured once, so the swing is always centred on the pose from
		// Start.
		origin = transform.eulerAngles;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Swings between origin.z minus and plus magnitude degrees; the X and Y angles are forced
		// to zero.
		transform.eulerAngles = new Vector3 (0, 0, origin.z + Mathf.Sin(Time.time * rotationSpeed) * magnitude);
	}
}
