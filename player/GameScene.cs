// The Game scene of the scene table (see SceneTable.cs).
using UnityEngine;

public static partial class SceneTable
{
    static void BuildGame()
    {
        Camera();
        Root<Game>();
    }
}
