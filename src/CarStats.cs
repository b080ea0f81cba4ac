/// <summary>
/// Immutable holder of three integer stats: armor, flip and speed.
/// </summary>
public class CarStats
{
	public CarStats(int armor, int flip, int speed)
	{
		this.armor = armor;
		this.flip = flip;
		this.speed = speed;
	}

	public readonly int armor;

	public readonly int flip;

	public readonly int speed;
}
