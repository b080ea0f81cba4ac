/*
 * Marks a spawn point for a Resource in the editor: draws its icon two units above the spawn start
 * and takes its label and color from the type.
 */
using UnityEngine;

public class DecorationSpawn : ReusableSpawn
{
    public Resource type = Resource.FlipSign;

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(start + (Vector2) transform.position + new Vector2(0, 2), type.Gizmo(), true);
    }

    public override string namename()
    {
        return this.type + " Spawn";
    }

    public override Color color()
    {
        return type.EditorColor();
    }

}

public static class DecorationExtensions
{
    /// <summary>
    /// Gives the same green for every Resource value, and Gizmo likewise returns one fixed icon
    /// path.
    /// </summary>
    public static Color EditorColor(this Resource decoration)
    {
        return Color.green;
    }

    public static string Gizmo(this Resource decoration)
    {
        return "RW/SandPlant1.png";
    }
}
