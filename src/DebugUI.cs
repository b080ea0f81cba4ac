/*
 * Half a second after start, debug builds show the track generator's seed, and other builds
 * destroy this object.
 */
using UnityEngine;

public class DebugUI : MonoBehaviour
{
	public SuperTextMesh text;

	private void Start()
	{
		Utils.DelayedBlock(() =>
		{
			if (Debug.isDebugBuild)
			{
				text.Text = "seed " + Game.singleton.trackGen.seed;
			}
			else
			{
				Destroy(gameObject);
			}
		}, 0.5f);
	}
}
