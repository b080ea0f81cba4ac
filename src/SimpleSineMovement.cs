using UnityEngine;

public class SimpleSineMovement : MonoBehaviour {

	private Vector3 origin;

	public float speedX;
	public float speedY;

	public float scaleX;
	public float scaleY;

	// Use this for initialization
	void Start () {
		// Local position is taken once at start; moving the object later is overwritten every
		// frame.
		origin = this.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Each axis oscillates on its own speed, for example speedX 2 and scaleX 10 sweeps ±10
		// units about once every 3.1 seconds.
		gameObject.transform.localPosition = new Vector3(origin.x + Mathf.Sin(Time.time * speedX) * scaleX, origin.y + Mathf.Sin(Time.time * speedY) * scaleY, origin.z);
	}
}
