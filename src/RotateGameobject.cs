using UnityEngine;

public class RotateGameobject : MonoBehaviour {

	/// <summary>
	/// The rotation speed.
	/// </summary>
	public float rotationSpeed;
	public Vector3 rotationVector;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// rotationVector sets the axis and rotationSpeed scales it, in degrees per second.
		this.transform.Rotate ( rotationVector * Time.deltaTime * rotationSpeed );
	}
}
