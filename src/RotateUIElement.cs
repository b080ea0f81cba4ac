using UnityEngine;

public class RotateUIElement : MonoBehaviour 
{
	/// <summary>
	/// The rotation speed.
	/// </summary>
	public float rotationSpeed;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Vector3.back turns the element clockwise on screen at rotationSpeed degrees per second.
		this.transform.Rotate ( Vector3.back * Time.deltaTime * rotationSpeed );
	}
}
