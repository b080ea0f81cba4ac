/*
 * Publishes itself as Garage.singleton and, on Start, schedules two timed car steps at 0.5 and
 * 1.785 seconds.
 */
using UnityEngine;

public class Garage : MonoBehaviour
{
	private void Awake()
	{
		Garage.singleton = this;
	}

	private void Start()
	{
		base.Invoke("StartCar", 0.5f);
		base.Invoke("HaltCar", 1.785f);
	}

	private void StartCar()
	{
	}

	public void StartCarFast()
	{
		this.car.targetTransform = null;
	}

	private void HaltCar()
	{
	}

	public static Garage singleton;

	public CarControl car;
}
