using UnityEngine;

public class WiggleMotion : MonoBehaviour
{
	private Vector3 origin;

	public float speed;
	public float scale;

	// Use this for initialization
	void Start ()
	{
		// Local position, as Update writes localPosition around it.
		origin = transform.localPosition;
	}

	// Update is called once per frame
	void Update ()
	{
		// The two noise channels give uncorrelated X and Y drift of about scale units around the
		// origin.
		transform.localPosition = new Vector3(Perlin.Fbm(Time.time * speed, 1) * scale + origin.x, Perlin.Fbm(Time.time * speed, 2) * scale + origin.y, origin.z);
	}
}
