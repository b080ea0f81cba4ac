/*
 * Moves this object in LateUpdate to track followTarget in world or local space, and can also copy
 * or ease toward its rotation. The goal sits distance units back on z, minus the offset that
 * SaveCurrentOffset stored when keepCurrentOffset is set.
 */
using UnityEngine;

public class ObjectFollow : MonoBehaviour {
	public Transform followTarget;
	public float distance = 3.0f;
	public bool keepCurrentOffset;
	public Vector3 currentOffset = Vector3.zero;
	public bool position = true;
	public bool localSpace;
	public bool xOnly;
	public bool yOnly;
	public float lerpSpeed = .1f;
	public float rotationLerpSpeed = .2f;

	public bool rotation;
	public bool lerpPosition;
	public bool lerpRotation;
	
	/// <summary>
	/// The stored offset is target minus self, and LateUpdate subtracts it, so the current gap is
	/// kept.
	/// </summary>
	public void SaveCurrentOffset()
	{
		if (!followTarget)
			return;
		
		if (localSpace)
			currentOffset = followTarget.transform.localPosition - transform.localPosition;
		else
			currentOffset = followTarget.transform.position - transform.position;
	}

	void LateUpdate () {
		if (!followTarget)
			return;

		var targetPosition = localSpace ? followTarget.localPosition : followTarget.position;
		targetPosition.z -= distance;

		if (keepCurrentOffset)
			targetPosition -= currentOffset;
		
		// xOnly and yOnly keep this object's other coordinates. If both are set, the yOnly step
		// starts again from the current position, so only y follows.
		if (xOnly)
		{
			if (localSpace)
			{
				var pos = transform.localPosition;
				pos.x = targetPosition.x;
				targetPosition = pos;
			}
			else
			{
				var pos = transform.position;
				pos.x = targetPosition.x;
				targetPosition = pos;
			}
		}
		
		if (yOnly)
		{
			if (localSpace)
			{
				var pos = transform.localPosition;
				pos.y = targetPosition.y;
				targetPosition = pos;
			}
			else
			{
				var pos = transform.position;
				pos.y = targetPosition.y;
				targetPosition = pos;
			}
		}

		if (position)
		{
			if (localSpace)
			{
				// Lerp covers a fixed fraction of the remaining gap each frame; for example, with
				// lerpSpeed 0.1 a gap of 10 shrinks to 9 and then to 8.1.
				if (lerpPosition)
					transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, lerpSpeed);
				else
					transform.localPosition = targetPosition;
			}
			else
			{
				if (lerpPosition)
					transform.position = Vector3.Lerp(transform.position, targetPosition, lerpSpeed);
				else
					transform.position = targetPosition;
			}
		}

		if (rotation)
		{
			if (lerpRotation)
				transform.rotation = Quaternion.Slerp(transform.rotation, followTarget.rotation, rotationLerpSpeed);
			else
				transform.rotation = followTarget.rotation;
		}
	}
}
