/*
 * On Awake, an anchor left at zero gets a default: (0.5, 0) for LeftChassis and (-0.5, 0) for
 * RightChassis.
 */
using UnityEngine;

public class Connectable : MonoBehaviour
{
	private void Awake()
	{
		if (this.anchor == Vector2.zero)
		{
			switch (this.type)
			{
			case ConnectableType.LeftChassis:
				this.anchor = new Vector2(0.5f, 0f);
				break;
			case ConnectableType.RightChassis:
				this.anchor = new Vector2(-0.5f, 0f);
				break;
			}
		}
	}

	public ConnectableType type;

	public Vector2 anchor;

	public Connectable connectedTo;
}
