// The PlayerShip, Descent and Garage scenes of the scene table (see SceneTable.cs).
using UnityEngine;

public static partial class SceneTable
{
    static void BuildPlayerShip() { Camera(); Root<PlayerShipEvents>(); }

    static void BuildDescent() { Camera(); Root<Descent>(); }

    static void BuildGarage() { Camera(); Root<GarageEvents>(); }
}
