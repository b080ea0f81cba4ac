/// <summary>
/// Maps environment-neutral terrain and resource categories to the concrete path sprite or pooled
/// resource for a track environment. Each method switches on the category, then on the environment.
/// Any value outside the listed cases throws ArgumentOutOfRangeException, so a new environment or
/// category needs a case in every inner switch. A returned Resource works with PoolSystem.resource
/// only if ResetBasePrefabs registered it for the active environment; otherwise the dictionary
/// lookup there throws.
/// </summary>
public static class PathSpriteExtensions
{
    /// <summary>
    /// For example, MainTrack with Snow gives SnowTrack.
    /// </summary>
    public static PathSpriteType PathSpriteForEnvironment(this GeneralTerrainType terrainType, TrackEnvironment environment)
	{
        switch (terrainType)
        {
            case GeneralTerrainType.MainTrack:
            {
                switch (environment)
                {
                    case TrackEnvironment.Desert:
                        return PathSpriteType.DesertTrack;
                    case TrackEnvironment.Snow:
                        return PathSpriteType.SnowTrack;
                    case TrackEnvironment.Jungle:
                        return PathSpriteType.JungleTrack;
                    default:
                        // Only Desert, Snow and Jungle are handled; any other environment throws
                        // here and in every branch below.
                        throw new System.ArgumentOutOfRangeException("environment", environment, null);
                }
            }
            // The desert secondary track uses SandTrack, and snow uses SnowSandTrack.
            case GeneralTerrainType.SecondaryTrack:
                {
                    switch (environment)
                    {
                        case TrackEnvironment.Desert:
                            return PathSpriteType.SandTrack;
                        case TrackEnvironment.Snow:
                            return PathSpriteType.SnowSandTrack;
                        case TrackEnvironment.Jungle:
                            return PathSpriteType.JungleWood;
                        default:
                            throw new System.ArgumentOutOfRangeException("environment", environment, null);
                    }
                }
            // The desert metal path uses RampPath; the other two environments have their own metal
            // path sprites.
            case GeneralTerrainType.MetalPathTrack:
                {
                    switch (environment)
                    {
                        case TrackEnvironment.Desert:
                            return PathSpriteType.RampPath;
                        case TrackEnvironment.Snow:
                            return PathSpriteType.SnowMetalPath;
                        case TrackEnvironment.Jungle:
                            return PathSpriteType.JungleMetalPath;
                        default:
                            throw new System.ArgumentOutOfRangeException("environment", environment, null);
                    }
                }
            default:
                throw new System.ArgumentOutOfRangeException("terrainType", terrainType, null);
        }
	}

	/// <summary>
	/// Flipped-argument overload that delegates, so callers can write
	/// environment.ResourceForEnvironment(type) or type.ResourceForEnvironment(environment) and get
	/// the same result.
	/// </summary>
	public static Resource ResourceForEnvironment(this TrackEnvironment environment, GeneralResourceType resourceType)
	{
		return resourceType.ResourceForEnvironment(environment);
	}

	public static Resource ResourceForEnvironment(this GeneralResourceType resourceType, TrackEnvironment environment)
	{
		switch (resourceType)
		{
			// Desert and Jungle share RockObstacle; only Snow has its own obstacle.
			case GeneralResourceType.Obstacle:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.RockObstacle;
					case TrackEnvironment.Snow:
						return Resource.IceObstacle;
					case TrackEnvironment.Jungle:
						return Resource.RockObstacle;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			case GeneralResourceType.Plant:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.SandPlant;
					case TrackEnvironment.Snow:
						return Resource.IcePlants;
					case TrackEnvironment.Jungle:
						return Resource.JunglePlant;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			// Jungle has no rock formation of its own and returns JungleDecoration, the same value
			// Deco1 gives for Jungle.
			case GeneralResourceType.RockFormation:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.RockFormation;
					case TrackEnvironment.Snow:
						return Resource.IceRockFormation;
					case TrackEnvironment.Jungle:
						return Resource.JungleDecoration;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			// Each environment has its own decoration here, but the jungle one is shared with
			// RockFormation.
			case GeneralResourceType.Deco1:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.SandHouse;
					case TrackEnvironment.Snow:
						return Resource.IceDeco;
					case TrackEnvironment.Jungle:
						return Resource.JungleDecoration;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
            // Jungle Deco2 returns JunglePlant, so it matches the Plant category for that
            // environment.
            case GeneralResourceType.Deco2:
            {
                    switch (environment)
                    {
                        case TrackEnvironment.Desert:
                            return Resource.WindMill;
                        case TrackEnvironment.Snow:
                            return Resource.IceDeco2;
                        case TrackEnvironment.Jungle:
                            return Resource.JunglePlant;
                        default:
                            throw new System.ArgumentOutOfRangeException("environment", environment, null);
                    }
                }
			// The jungle flag maps to JungleVines rather than a flag resource.
			case GeneralResourceType.Flag:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.Flag;
					case TrackEnvironment.Snow:
						return Resource.IceFlag;
					case TrackEnvironment.Jungle:
						return Resource.JungleVines;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			// Desert checkpoints, starts and finishes use unprefixed names; Snow and Jungle use
			// prefixed ones.
			case GeneralResourceType.Checkpoint:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.CheckpointBase;
					case TrackEnvironment.Snow:
						return Resource.IceCheckpoint;
					case TrackEnvironment.Jungle:
						return Resource.JungleCheckpoint;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			case GeneralResourceType.Start:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.StartLine;
					case TrackEnvironment.Snow:
						return Resource.IceStart;
					case TrackEnvironment.Jungle:
						return Resource.JungleStartLine;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			case GeneralResourceType.Finish:
			{
				switch (environment)
				{
					case TrackEnvironment.Desert:
						return Resource.Finish;
					case TrackEnvironment.Snow:
						return Resource.IceFinish;
					case TrackEnvironment.Jungle:
						return Resource.JungleFinish;
					default:
						throw new System.ArgumentOutOfRangeException("environment", environment, null);
				}
			}
			// Resource types not listed above throw instead of returning a default.
			default:
				throw new System.ArgumentOutOfRangeException("resourceType", resourceType, null);
		}
	}
}
