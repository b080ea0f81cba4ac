using UnityEngine;

public class InteractiveSpawn : ReusableSpawn
{

    public Interactive type;
    
    /// <summary>
    /// The editor icon is drawn 2 units above the spawn start.
    /// </summary>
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
