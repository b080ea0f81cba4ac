/*
 * Marks where one Interactive type may appear on a handmade track and shows it in the scene view,
 * as an icon two units above its start and a color per type. InteractiveExtensions maps each type
 * to that color and icon path, falling back to red and a danger icon for any other value, while
 * EnumFlagExtensions tests and combines bits on any enum value.
 */
using UnityEngine;

public class InteractiveSpawn : ReusableSpawn
{

    public Interactive type;
    
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(start+(Vector2)transform.position+new Vector2(0,2),type.Gizmo(),true);
    }

    public override string namename()
    {
        return type+" Spawn";
    }

    public override Color color()
    {
        return type.EditorColor();
    }
}

public static class InteractiveExtensions
{
    public static Color EditorColor(this Interactive interactive)
    {
        switch (interactive)
        {

            case Interactive.JumpObstacle:
                return Color.grey;
            case Interactive.Assassin:
                return Color.blue;
            case Interactive.CoinsAlongTrack:
            case Interactive.CoinsToJumpTo:
                return Color.yellow;
            case Interactive.EnemyToShoot:
                return Color.black;
            default:
                return Color.red;
        }
    }

    public static string Gizmo(this Interactive interactive)
    {
        switch (interactive)
        {
            
            case Interactive.JumpObstacle:
                return "RW/sandyObstacle.png";
            case Interactive.Assassin:
                return "RW/PatrolSpeeder.png";
            case Interactive.CoinsAlongTrack:
                return "RW/coin_icon.png";
            case Interactive.CoinsToJumpTo:
                return "RW/coin.png";
            case Interactive.EnemyToShoot:
                return "RW/back1.png";
            default:
                return "RW/danger.png";
        }
    }
}

/// <summary>
/// Bit tests on the game's [Flags] enums. Generic, so PriorityPool can use them on its T.
/// </summary>
public static class EnumFlagExtensions
{
    public static bool IsFlagSet<T>(this T value, T flag) where T : struct
    {
        // True if any bit of flag is set in value, not all of them; a zero flag gives false.
        return (System.Convert.ToInt64(value) & System.Convert.ToInt64(flag)) != 0;
    }

    public static T SetFlags<T>(this T value, T flags) where T : struct
    {
        // ORs the bits and converts the result back to T, e.g. bits 1 and 4 give 5.
        return (T)System.Enum.ToObject(typeof(T), System.Convert.ToInt64(value) | System.Convert.ToInt64(flags));
    }
}
