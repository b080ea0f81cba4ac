/*
 * Trigger zone for a pit stop. When the player's uncrashed car enters, it calls Enter on the
 * parent CheckpointTrack; when the car leaves, it calls Exit. _pitStopping makes the two calls
 * alternate. The welding and maintenance droids are hidden on each enable and appear, with one
 * beam particle, when ShowCrew is called.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	public Transform targetStop;
	private bool _pitStopping;

	public GameObject weldingDroid;
	public GameObject maintenanceDroid;

	public ParticleSystem beam;

	void OnTriggerEnter2D(Collider2D collider)
	{
		CarControl carControl = collider.gameObject.GetComponentInParent<CarControl> ();
		if (carControl != null && !carControl.combatTarget.crashed && carControl.isPlayer && pitStopping == false) {
			_pitStopping = true;
			GetComponentInParent<CheckpointTrack> ().Enter ();
		}
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		CarControl carControl = collider.gameObject.GetComponentInParent<CarControl> ();
		if (carControl != null && !carControl.combatTarget.crashed && carControl.isPlayer && pitStopping == true) {
			_pitStopping = false;
			GetComponentInParent<CheckpointTrack> ().Exit ();
		}

	}

	void OnEnable()
	{
		weldingDroid.SetActive (false);
		maintenanceDroid.SetActive (false);
	}

	public void ShowCrew()
	{
		weldingDroid.SetActive (true);
		maintenanceDroid.SetActive (true);
		beam.Emit (1);
	}

	public bool pitStopping
	{
		get
		{
			return _pitStopping;
		}
	}
}
