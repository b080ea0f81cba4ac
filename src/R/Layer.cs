/*
 * Pairs each layer's name string with a LayerMask holding one bit for that layer. Each mask is
 * built by shifting 1 left by the layer index. The implicit conversion from int turns that value
 * into a LayerMask. Names and shift counts are separate literals, so renaming or moving a layer
 * means changing both.
 */
using UnityEngine;

namespace R
{
    public static class Layer
    {
        public static readonly string Default = "Default";
        /// <summary>
        /// Layer index 0 gives 1 &lt;&lt; 0 = 1, a mask with only the lowest bit set.
        /// </summary>
        public static readonly LayerMask DefaultMask = 1 << 0;

        public static readonly string TransparentFX = "TransparentFX";
        public static readonly LayerMask TransparentFXMask = 1 << 1;

        /// <summary>
        /// The layer name contains a space, unlike the field name, so this string must be used as
        /// written.
        /// </summary>
        public static readonly string IgnoreRaycast = "Ignore Raycast";
        public static readonly LayerMask IgnoreRaycastMask = 1 << 2;

        public static readonly string Water = "Water";
        /// <summary>
        /// Index 3 is skipped here, so Water uses bit 4 (value 16).
        /// </summary>
        public static readonly LayerMask WaterMask = 1 << 4;

        public static readonly string UI = "UI";
        public static readonly LayerMask UIMask = 1 << 5;

        public static readonly string Ground = "Ground";
        /// <summary>
        /// Indices 6 and 7 are skipped, so Ground starts at bit 8, and 1 &lt;&lt; 8 = 256.
        /// </summary>
        public static readonly LayerMask GroundMask = 1 << 8;

        public static readonly string Car = "Car";
        public static readonly LayerMask CarMask = 1 << 9;

        public static readonly string Driver = "Driver";
        public static readonly LayerMask DriverMask = 1 << 10;

        public static readonly string Bullets = "Bullets";
        public static readonly LayerMask BulletsMask = 1 << 11;

        public static readonly string ScreenToWorld = "ScreenToWorld";
        public static readonly LayerMask ScreenToWorldMask = 1 << 12;

        public static readonly string Debris = "Debris";
        public static readonly LayerMask DebrisMask = 1 << 13;

        public static readonly string LootChest = "LootChest";
        public static readonly LayerMask LootChestMask = 1 << 14;

        public static readonly string Obstacle = "Obstacle";
        public static readonly LayerMask ObstacleMask = 1 << 15;

        public static readonly string Collectable = "Collectable";
        public static readonly LayerMask CollectableMask = 1 << 16;

        public static readonly string CollectableTrigger = "CollectableTrigger";
        public static readonly LayerMask CollectableTriggerMask = 1 << 17;

        public static readonly string CameraRaycastBlock = "CameraRaycastBlock";
        public static readonly LayerMask CameraRaycastBlockMask = 1 << 18;

        public static readonly string Checkpoint = "Checkpoint";
        public static readonly LayerMask CheckpointMask = 1 << 19;

        public static readonly string CombatTarget = "CombatTarget";
        /// <summary>
        /// CombatTarget and CombatTargetCollider are separate layers on adjacent bits, 20 and 21,
        /// so a mask built from one does not match objects on the other.
        /// </summary>
        public static readonly LayerMask CombatTargetMask = 1 << 20;

        public static readonly string CombatTargetCollider = "CombatTargetCollider";
        public static readonly LayerMask CombatTargetColliderMask = 1 << 21;

        public static readonly string DialogSpecial = "DialogSpecial";
        public static readonly LayerMask DialogSpecialMask = 1 << 22;

        public static readonly string TempRedirectDisabler = "TempRedirectDisabler";
        /// <summary>
        /// Index 23 is the highest used, well within the 32 bits an int mask can hold.
        /// </summary>
        public static readonly LayerMask TempRedirectDisablerMask = 1 << 23;
    }
}
