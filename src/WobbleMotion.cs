using UnityEngine;

public class WobbleMotion : MonoBehaviour
{
	private Vector3 startScale;
	public float scale;
	public float speed;

	// Use this for initialization
	void Start ()
	{
		startScale = gameObject.transform.localScale;
	}

	// Update is called once per frame
	void Update ()
	{
		// Sine on X and cosine on Y move a quarter cycle apart, so one axis widens while the other
		// narrows.
		gameObject.transform.localScale = new Vector3(startScale.x + Mathf.Sin(Time.time * speed) * scale, startScale.y + Mathf.Cos(Time.time * speed) * scale, startScale.z);
	}
}
