/*
 * Sets the target frame rate to 30 or 60 from the battery saver option.
 */
using UnityEngine;

public class BatterySaver
{
	public static void SetFrameRate()
	{
		if (UserData.BatterySaverEnabled)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}
	}
}
