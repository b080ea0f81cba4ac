/*
 * Gives each sorting layer name as a string constant and collects them all in one array. Inside
 * namespace R, the name SortingLayer refers to this class rather than UnityEngine.SortingLayer.
 */
using UnityEngine;

namespace R
{
    public static class SortingLayer
    {
        public static readonly string background = "background";
        public static readonly string track = "track";
        public static readonly string Chests = "Chests";
        /// <summary>
        /// The field name drops the hyphen that the string keeps.
        /// </summary>
        public static readonly string cpucars = "cpu-cars";
        public static readonly string bullets = "bullets";
        public static readonly string shipBehindCar = "shipBehindCar";
        public static readonly string SakugaSeperator = "SakugaSeperator";
        public static readonly string cars = "cars";
        public static readonly string Default = "Default";
        public static readonly string FX = "FX";
        public static readonly string foreground = "foreground";
        public static readonly string SWAG = "SWAG";
        public static readonly string UIParticles = "UIParticles";
        public static readonly string UI = "UI";

        /// <summary>
        /// Lists every field in declaration order. Static initializers run top to bottom, so this
        /// array must stay below the fields, or it would capture nulls. A new name must also be
        /// added here.
        /// </summary>
        public static readonly string[] All = {
            background,
            track,
            Chests,
            cpucars,
            bullets,
            shipBehindCar,
            SakugaSeperator,
            cars,
            Default,
            FX,
            foreground,
            SWAG,
            UIParticles,
            UI
        };
    }
}
