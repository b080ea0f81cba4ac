/*
 * Builds a fixed catalog of car parts, plus two tables of Unity tag and scene names. Six nested
 * classes each create one PartPathData per part. Each part gets a prefab path, a second asset
 * path, a dotted id, a PartType, a Rarity and an optional CarStats. Each class then gathers those
 * fields into two arrays: All, and AllUnlockables, which in every group holds exactly the Common
 * entries. The two dictionaries on Parts key those arrays by PartType, so callers can pick a group
 * without naming its class. Static field initializers run in textual order, so each group's fields
 * must stay above the arrays that read them.
 */
using System.Collections.Generic;

/// <summary>
/// Holds no instance state: every member is static and is set up once, when the type initializer
/// first runs. The catalog is built by hand, so the PartPathData arguments, the two arrays per
/// group and the two dictionaries must be kept in step when a part is added, renamed or removed.
/// </summary>
public static class Parts
{
#region PART
    /// <summary>
    /// Maps each of the six PartType values to that group's AllUnlockables array. The dictionary
    /// stores references to those arrays, so collection[PartType.Back] and Back.AllUnlockables are
    /// one array, and an element written through either is seen through both. Looking up a PartType
    /// with no entry throws KeyNotFoundException from the indexer, while TryGetValue returns false
    /// instead. A repeated key here would make Add throw during type initialization, and every
    /// later use of Parts would then fail. The field is not readonly, so other code may replace the
    /// whole dictionary.
    /// </summary>
    public static Dictionary<PartType, PartPathData[]> collection = new Dictionary<PartType, PartPathData[]>
    {
        {PartType.Back, Back.AllUnlockables },
        {PartType.Decoration, Decoration.AllUnlockables },
        {PartType.Front, Front.AllUnlockables },
        {PartType.Middle, Middle.AllUnlockables },
        {PartType.Paint, Paint.AllUnlockables },
        {PartType.Wheel, Wheel.AllUnlockables },
    };

    /// <summary>
    /// Same six keys as collection, but each maps to the group's All array, which also holds the
    /// Legendary parts. Worked counts: Back gives 13 here against 10 in collection, Front 14
    /// against 12, Middle 13 against 10 and Wheel 8 against 6. Decoration (7) and Paint (12) match,
    /// so there are 67 entries in total against 57. Building either dictionary reads all six nested
    /// classes, which forces their static initializers to run first.
    /// </summary>
    public static Dictionary<PartType, PartPathData[]> collectionEverything = new Dictionary<PartType, PartPathData[]>
    {
        {PartType.Back, Back.All },
        {PartType.Decoration, Decoration.All },
        {PartType.Front, Front.All },
        {PartType.Middle, Middle.All },
        {PartType.Paint, Paint.All },
        {PartType.Wheel, Wheel.All },
    };



    /// <summary>
    /// Every back entry uses PartType.Back and a prefab path made of Prefabs/Garage/Parts/Back plus
    /// the field name. Each has a texture under Textures/Garage/CarParts/back and an id of Back
    /// followed by a dot and the field name. Copter, Furnace and Turret are the Legendary entries,
    /// so they appear only in All.
    /// </summary>
    public static class Back
    {
        /// <summary>
        /// First in both arrays, since each array lists entries in alphabetical order of field
        /// name, the same order as these declarations.
        /// </summary>
        public static readonly PartPathData BanditBike = new PartPathData( "Prefabs/Garage/Parts/Back/BanditBike", "Textures/Garage/CarParts/back/banditbike", "Back.BanditBike", PartType.Back, Rarity.Common, new CarStats(-1, 1, 1));
        /// <summary>
        /// Its texture file is named back rather than after the field, so this texture path cannot
        /// be built from the name Classic.
        /// </summary>
        public static readonly PartPathData Classic = new PartPathData( "Prefabs/Garage/Parts/Back/Classic", "Textures/Garage/CarParts/back/back", "Back.Classic", PartType.Back, Rarity.Common, new CarStats(0, 1, 1));
        /// <summary>
        /// Legendary, so it is left out of AllUnlockables and reaches callers only through All or
        /// collectionEverything.
        /// </summary>
        public static readonly PartPathData Copter = new PartPathData( "Prefabs/Garage/Parts/Back/Copter", "Textures/Garage/CarParts/back/copter", "Back.Copter", PartType.Back, Rarity.Legendary, new CarStats(-1, 5, 1));
        /// <summary>
        /// Its index is 2 in AllUnlockables but 3 in All, because Copter sits before it only in
        /// All. Positions in one array therefore do not carry over to the other.
        /// </summary>
        public static readonly PartPathData Druppel = new PartPathData( "Prefabs/Garage/Parts/Back/Druppel", "Textures/Garage/CarParts/back/druppel", "Back.Druppel", PartType.Back, Rarity.Common, new CarStats(-1, 1, 1));
        /// <summary>
        /// Legendary and in All only. Unlike the other back textures, its texture file name keeps a
        /// capital F.
        /// </summary>
        public static readonly PartPathData Furnace = new PartPathData( "Prefabs/Garage/Parts/Back/Furnace", "Textures/Garage/CarParts/back/Furnace", "Back.Furnace", PartType.Back, Rarity.Legendary, new CarStats(2, -2, 7));
        /// <summary>
        /// Furnace sits just before it in All only, so FutureJet moves from index 3 in
        /// AllUnlockables to index 5 in All.
        /// </summary>
        public static readonly PartPathData FutureJet = new PartPathData( "Prefabs/Garage/Parts/Back/FutureJet", "Textures/Garage/CarParts/back/futurejet", "Back.FutureJet", PartType.Back, Rarity.Common, new CarStats(0, 0, 3));
        /// <summary>
        /// Passes the same three CarStats arguments as Classic and TowerEngine; each entry still
        /// constructs its own CarStats with new.
        /// </summary>
        public static readonly PartPathData Jet = new PartPathData( "Prefabs/Garage/Parts/Back/Jet", "Textures/Garage/CarParts/back/jet", "Back.Jet", PartType.Back, Rarity.Common, new CarStats(0, 1, 1));
        public static readonly PartPathData PickupTruck = new PartPathData( "Prefabs/Garage/Parts/Back/PickupTruck", "Textures/Garage/CarParts/back/pickuptruck", "Back.PickupTruck", PartType.Back, Rarity.Common, new CarStats(2, -1, 1));
        /// <summary>
        /// All three CarStats arguments are zero here, as they are for Race in Front and Middle and
        /// for Wheel.ClassicWheel.
        /// </summary>
        public static readonly PartPathData Race = new PartPathData( "Prefabs/Garage/Parts/Back/Race", "Textures/Garage/CarParts/back/race", "Back.Race", PartType.Back, Rarity.Common, new CarStats(0, 0, 0));
        public static readonly PartPathData Shark = new PartPathData( "Prefabs/Garage/Parts/Back/Shark", "Textures/Garage/CarParts/back/shark", "Back.Shark", PartType.Back, Rarity.Common, new CarStats(1, -1, 1));
        public static readonly PartPathData TowerEngine = new PartPathData( "Prefabs/Garage/Parts/Back/TowerEngine", "Textures/Garage/CarParts/back/towerengine", "Back.TowerEngine", PartType.Back, Rarity.Common, new CarStats(0, 1, 1));
        /// <summary>
        /// The last Common back part, so it ends AllUnlockables, while Turret follows it in All.
        /// </summary>
        public static readonly PartPathData Trike = new PartPathData( "Prefabs/Garage/Parts/Back/Trike", "Textures/Garage/CarParts/back/trike", "Back.Trike", PartType.Back, Rarity.Common, new CarStats(1, 1, 0));
        /// <summary>
        /// Legendary and the last element of All, with no place in AllUnlockables.
        /// </summary>
        public static readonly PartPathData Turret = new PartPathData( "Prefabs/Garage/Parts/Back/Turret", "Textures/Garage/CarParts/back/turret", "Back.Turret", PartType.Back, Rarity.Legendary, new CarStats(8, 0, 4));

        /// <summary>
        /// Holds the ten Common back parts in alphabetical order, leaving out Copter, Furnace and
        /// Turret. Nothing derives this array from All or from each entry's Rarity, so a new part
        /// has to be placed in the right arrays by hand. It must stay below the part fields: static
        /// initializers run top to bottom, and an array placed above them would capture their
        /// unassigned default values.
        /// </summary>
        public static readonly PartPathData[] AllUnlockables = new PartPathData[]{

                                                                                                                                        BanditBike, 
                                                                                                                                                 Classic,
                                                                                                                                                        Druppel,
                                                                                                                                                                FutureJet, 
                                                                                                                                                                               Jet,
                                                                                                                                                                                      PickupTruck,
                                                                                                                                                                                             Race,
                                                                                                                                                                                                    Shark,
                                                                                                                                                                                                            TowerEngine,
                                                                                                                                                                                                                   Trike,
                                                                                                                                    };
        /// <summary>
        /// All thirteen back parts, Legendary included, in the same alphabetical order. It is a
        /// separate array instance from AllUnlockables, so replacing an element of one leaves the
        /// other unchanged.
        /// </summary>
        public static readonly PartPathData[] All = new PartPathData[]{

                                                                                                                                        BanditBike, 
                                                                                                                                                      Classic,
                                                                                                                                                             Copter,
                                                                                                                                                                     Druppel,
                                                                                                                                                                            Furnace,
                                                                                                                                                                                   FutureJet, 
                                                                                                                                                                                           Jet,
                                                                                                                                                                                                   PickupTruck,
                                                                                                                                                                                                           Race,
                                                                                                                                                                                                                  Shark,
                                                                                                                                                                                                                         TowerEngine,
                                                                                                                                                                                                                                Trike,
                                                                                                                                                                                                                                        Turret,
                                                                                                                                    };

    }

    /// <summary>
    /// Prefab and texture paths both end in the field name, which here starts lowercase. Every
    /// decoration entry is Common and passes null where the other groups pass a CarStats. With no
    /// Legendary entry, All and AllUnlockables list the same seven parts.
    /// </summary>
    public static class Decoration
    {
        /// <summary>
        /// Passes null as the last argument, as every Decoration and Paint entry does, where Back,
        /// Front, Middle and Wheel pass a new CarStats.
        /// </summary>
        public static readonly PartPathData barrel = new PartPathData( "Prefabs/Garage/Parts/Decoration/barrel", "Textures/Garage/CarParts/decoration/barrel", "Decoration.barrel", PartType.Decoration, Rarity.Common, null);
        public static readonly PartPathData curve = new PartPathData( "Prefabs/Garage/Parts/Decoration/curve", "Textures/Garage/CarParts/decoration/curve", "Decoration.curve", PartType.Decoration, Rarity.Common, null);
        /// <summary>
        /// Keeps its inner capital P in the prefab path, the texture path and the id alike, so all
        /// three strings must change together on a rename.
        /// </summary>
        public static readonly PartPathData doublePipe = new PartPathData( "Prefabs/Garage/Parts/Decoration/doublePipe", "Textures/Garage/CarParts/decoration/doublePipe", "Decoration.doublePipe", PartType.Decoration, Rarity.Common, null);
        /// <summary>
        /// The id takes the field's own casing, giving Decoration.exhaust with a lowercase e.
        /// </summary>
        public static readonly PartPathData exhaust = new PartPathData( "Prefabs/Garage/Parts/Decoration/exhaust", "Textures/Garage/CarParts/decoration/exhaust", "Decoration.exhaust", PartType.Decoration, Rarity.Common, null);
        /// <summary>
        /// Written all in lowercase in the field name, both paths and the id.
        /// </summary>
        public static readonly PartPathData heavyduty = new PartPathData( "Prefabs/Garage/Parts/Decoration/heavyduty", "Textures/Garage/CarParts/decoration/heavyduty", "Decoration.heavyduty", PartType.Decoration, Rarity.Common, null);
        public static readonly PartPathData intake = new PartPathData( "Prefabs/Garage/Parts/Decoration/intake", "Textures/Garage/CarParts/decoration/intake", "Decoration.intake", PartType.Decoration, Rarity.Common, null);
        /// <summary>
        /// The last decoration in both arrays.
        /// </summary>
        public static readonly PartPathData mini = new PartPathData( "Prefabs/Garage/Parts/Decoration/mini", "Textures/Garage/CarParts/decoration/mini", "Decoration.mini", PartType.Decoration, Rarity.Common, null);

        /// <summary>
        /// All seven decorations. It matches All entry for entry, yet it is its own array, so
        /// adding a decoration means editing both lists.
        /// </summary>
        public static readonly PartPathData[] AllUnlockables = new PartPathData[]{

                                                                                                                                        barrel, 
                                                                                                                                                 curve,
                                                                                                                                                        doublePipe,
                                                                                                                                                                exhaust,
                                                                                                                                                                       heavyduty,
                                                                                                                                                                              intake,
                                                                                                                                                                                     mini,
                                                                                                                                    };
        /// <summary>
        /// Same seven entries as AllUnlockables. collectionEverything reads this array, while
        /// collection reads the other one.
        /// </summary>
        public static readonly PartPathData[] All = new PartPathData[]{

                                                                                                                                        barrel, 
                                                                                                                                                 curve,
                                                                                                                                                        doublePipe,
                                                                                                                                                                exhaust,
                                                                                                                                                                       heavyduty,
                                                                                                                                                                              intake,
                                                                                                                                                                                     mini,
                                                                                                                                    };

    }

    /// <summary>
    /// Laid out like Back, with PartType.Front, prefab paths under Parts/Front and textures under
    /// CarParts/front. Drill and Unicorn are the Legendary entries, so AllUnlockables holds twelve
    /// parts and All holds fourteen.
    /// </summary>
    public static class Front
    {
        /// <summary>
        /// Shares its field name with Back.BanditBike and Middle.BanditBike; the enclosing class
        /// and the id prefix Front keep them apart.
        /// </summary>
        public static readonly PartPathData BanditBike = new PartPathData( "Prefabs/Garage/Parts/Front/BanditBike", "Textures/Garage/CarParts/front/banditbike", "Front.BanditBike", PartType.Front, Rarity.Common, new CarStats(2, 0, 0));
        /// <summary>
        /// The texture file is 4barrel, not the field name, so its texture cannot be found by
        /// searching for BarrelRevolver.
        /// </summary>
        public static readonly PartPathData BarrelRevolver = new PartPathData( "Prefabs/Garage/Parts/Front/BarrelRevolver", "Textures/Garage/CarParts/front/4barrel", "Front.BarrelRevolver", PartType.Front, Rarity.Common, new CarStats(0, -1, 3));
        /// <summary>
        /// The texture file keeps the field's capitals, BoxEngine, while most front texture file
        /// names are lowercase.
        /// </summary>
        public static readonly PartPathData BoxEngine = new PartPathData( "Prefabs/Garage/Parts/Front/BoxEngine", "Textures/Garage/CarParts/front/BoxEngine", "Front.BoxEngine", PartType.Front, Rarity.Common, new CarStats(0, 1, 2));
        /// <summary>
        /// Passes the same CarStats arguments as BoxEngine.
        /// </summary>
        public static readonly PartPathData Classic = new PartPathData( "Prefabs/Garage/Parts/Front/Classic", "Textures/Garage/CarParts/front/classic", "Front.Classic", PartType.Front, Rarity.Common, new CarStats(0, 1, 2));
        public static readonly PartPathData DerbyCar = new PartPathData( "Prefabs/Garage/Parts/Front/DerbyCar", "Textures/Garage/CarParts/front/derbycar", "Front.DerbyCar", PartType.Front, Rarity.Common, new CarStats(1, 0, 1));
        /// <summary>
        /// Legendary and in All only. It sits between DerbyCar and Druppel there, so Druppel is at
        /// index 5 in AllUnlockables but at index 6 in All.
        /// </summary>
        public static readonly PartPathData Drill = new PartPathData( "Prefabs/Garage/Parts/Front/Drill", "Textures/Garage/CarParts/front/drill", "Front.Drill", PartType.Front, Rarity.Legendary, new CarStats(5, 3, 2));
        public static readonly PartPathData Druppel = new PartPathData( "Prefabs/Garage/Parts/Front/Druppel", "Textures/Garage/CarParts/front/druppel", "Front.Druppel", PartType.Front, Rarity.Common, new CarStats(2, 0, 0));
        /// <summary>
        /// The texture file is hoverEngine, which differs from the field name HoverFront.
        /// </summary>
        public static readonly PartPathData HoverFront = new PartPathData( "Prefabs/Garage/Parts/Front/HoverFront", "Textures/Garage/CarParts/front/hoverEngine", "Front.HoverFront", PartType.Front, Rarity.Common, new CarStats(0, 2, 1));
        public static readonly PartPathData Jet = new PartPathData( "Prefabs/Garage/Parts/Front/Jet", "Textures/Garage/CarParts/front/jet", "Front.Jet", PartType.Front, Rarity.Common, new CarStats(0, 0, 2));
        public static readonly PartPathData PickupTruck = new PartPathData( "Prefabs/Garage/Parts/Front/PickupTruck", "Textures/Garage/CarParts/front/pickuptruck", "Front.PickupTruck", PartType.Front, Rarity.Common, new CarStats(3, 0, 0));
        public static readonly PartPathData Race = new PartPathData( "Prefabs/Garage/Parts/Front/Race", "Textures/Garage/CarParts/front/race", "Front.Race", PartType.Front, Rarity.Common, new CarStats(0, 0, 0));
        public static readonly PartPathData Shark = new PartPathData( "Prefabs/Garage/Parts/Front/Shark", "Textures/Garage/CarParts/front/shark", "Front.Shark", PartType.Front, Rarity.Common, new CarStats(1, -1, 2));
        /// <summary>
        /// Closes AllUnlockables; in All, Unicorn follows it.
        /// </summary>
        public static readonly PartPathData Trike = new PartPathData( "Prefabs/Garage/Parts/Front/Trike", "Textures/Garage/CarParts/front/trike", "Front.Trike", PartType.Front, Rarity.Common, new CarStats(1, 1, 0));
        /// <summary>
        /// Legendary and the last element of All; its texture file keeps the capital U.
        /// </summary>
        public static readonly PartPathData Unicorn = new PartPathData( "Prefabs/Garage/Parts/Front/Unicorn", "Textures/Garage/CarParts/front/Unicorn", "Front.Unicorn", PartType.Front, Rarity.Legendary, new CarStats(-1, 0, 5));

        /// <summary>
        /// The twelve Common front parts, with Drill and Unicorn left out. It stays below the
        /// fields for the same initializer-order reason as Back.AllUnlockables.
        /// </summary>
        public static readonly PartPathData[] AllUnlockables = new PartPathData[]{

                                                                                                                                        BanditBike, 
                                                                                                                                                           BarrelRevolver,
                                                                                                                                                                          BoxEngine,
                                                                                                                                                                                 Classic,
                                                                                                                                                                                         DerbyCar,
                                                                                                                                                                                                 Druppel,
                                                                                                                                                                                                         HoverFront,
                                                                                                                                                                                                                 Jet,
                                                                                                                                                                                                                     PickupTruck,
                                                                                                                                                                                                                                 Race,
                                                                                                                                                                                                                                   Shark,
                                                                                                                                                                                                                                        Trike,
                                                                                                                                    };
        /// <summary>
        /// All fourteen front parts. From Drill onward each index runs one ahead of the matching
        /// AllUnlockables index, and Unicorn adds a fourteenth slot with no counterpart there.
        /// </summary>
        public static readonly PartPathData[] All = new PartPathData[]{

                                                                                                                                        BanditBike, 
                                                                                                                                                           BarrelRevolver,
                                                                                                                                                                          BoxEngine,
                                                                                                                                                                                 Classic,
                                                                                                                                                                                         DerbyCar,
                                                                                                                                                                                               Drill,
                                                                                                                                                                                                 Druppel,
                                                                                                                                                                                                         HoverFront,
                                                                                                                                                                                                                 Jet,
                                                                                                                                                                                                                     PickupTruck,
                                                                                                                                                                                                                                 Race,
                                                                                                                                                                                                                                   Shark,
                                                                                                                                                                                                                                        Trike,
                                                                                                                                                                                                                                           Unicorn,
                                                                                                                                    };

    }

    /// <summary>
    /// The prefab folder is Middle but the texture folder is mid, so a new entry's texture path
    /// cannot be built from the group name. Tank, Throne and Ufo are Legendary and appear only in
    /// All.
    /// </summary>
    public static class Middle
    {
        /// <summary>
        /// Every middle texture file name is the field name in lowercase, banditbike here.
        /// </summary>
        public static readonly PartPathData BanditBike = new PartPathData( "Prefabs/Garage/Parts/Middle/BanditBike", "Textures/Garage/CarParts/mid/banditbike", "Middle.BanditBike", PartType.Middle, Rarity.Common, new CarStats(1, 0, 2));
        public static readonly PartPathData Classic = new PartPathData( "Prefabs/Garage/Parts/Middle/Classic", "Textures/Garage/CarParts/mid/classic", "Middle.Classic", PartType.Middle, Rarity.Common, new CarStats(0, 0, 2));
        /// <summary>
        /// Sorts directly after Classic, since Classic is a prefix of ClassicScratched, so the two
        /// stay adjacent in both arrays.
        /// </summary>
        public static readonly PartPathData ClassicScratched = new PartPathData( "Prefabs/Garage/Parts/Middle/ClassicScratched", "Textures/Garage/CarParts/mid/classicscratched", "Middle.ClassicScratched", PartType.Middle, Rarity.Common, new CarStats(2, 0, 0));
        public static readonly PartPathData DerbyCar = new PartPathData( "Prefabs/Garage/Parts/Middle/DerbyCar", "Textures/Garage/CarParts/mid/derbycar", "Middle.DerbyCar", PartType.Middle, Rarity.Common, new CarStats(1, -1, 2));
        public static readonly PartPathData Druppel = new PartPathData( "Prefabs/Garage/Parts/Middle/Druppel", "Textures/Garage/CarParts/mid/druppel", "Middle.Druppel", PartType.Middle, Rarity.Common, new CarStats(0, 1, 1));
        public static readonly PartPathData Frame = new PartPathData( "Prefabs/Garage/Parts/Middle/Frame", "Textures/Garage/CarParts/mid/frame", "Middle.Frame", PartType.Middle, Rarity.Common, new CarStats(0, 2, 0));
        /// <summary>
        /// Passes two negative CarStats arguments, the only middle entry to do so.
        /// </summary>
        public static readonly PartPathData FutureJet = new PartPathData( "Prefabs/Garage/Parts/Middle/FutureJet", "Textures/Garage/CarParts/mid/futurejet", "Middle.FutureJet", PartType.Middle, Rarity.Common, new CarStats(-1, -1, 3));
        public static readonly PartPathData PlatedBox = new PartPathData( "Prefabs/Garage/Parts/Middle/PlatedBox", "Textures/Garage/CarParts/mid/platedbox", "Middle.PlatedBox", PartType.Middle, Rarity.Common, new CarStats(1, 0, 1));
        public static readonly PartPathData Race = new PartPathData( "Prefabs/Garage/Parts/Middle/Race", "Textures/Garage/CarParts/mid/race", "Middle.Race", PartType.Middle, Rarity.Common, new CarStats(0, 0, 0));
        /// <summary>
        /// Legendary. In All it follows Race, and with Throne also inserted, Trike moves from index
        /// 9 in AllUnlockables to index 11 in All.
        /// </summary>
        public static readonly PartPathData Tank = new PartPathData( "Prefabs/Garage/Parts/Middle/Tank", "Textures/Garage/CarParts/mid/tank", "Middle.Tank", PartType.Middle, Rarity.Legendary, new CarStats(10, 5, 0));
        /// <summary>
        /// Legendary and in All only.
        /// </summary>
        public static readonly PartPathData Throne = new PartPathData( "Prefabs/Garage/Parts/Middle/Throne", "Textures/Garage/CarParts/mid/throne", "Middle.Throne", PartType.Middle, Rarity.Legendary, new CarStats(0, 0, 3));
        public static readonly PartPathData Trike = new PartPathData( "Prefabs/Garage/Parts/Middle/Trike", "Textures/Garage/CarParts/mid/trike", "Middle.Trike", PartType.Middle, Rarity.Common, new CarStats(2, 1, 0));
        /// <summary>
        /// Legendary and the last element of All.
        /// </summary>
        public static readonly PartPathData Ufo = new PartPathData( "Prefabs/Garage/Parts/Middle/Ufo", "Textures/Garage/CarParts/mid/ufo", "Middle.Ufo", PartType.Middle, Rarity.Legendary, new CarStats(3, 4, 1));

        /// <summary>
        /// The ten Common middle parts, with Tank, Throne and Ufo left out.
        /// </summary>
        public static readonly PartPathData[] AllUnlockables = new PartPathData[]{

                                                                                                                                        BanditBike, 
                                                                                                                                                      Classic,
                                                                                                                                                             ClassicScratched,
                                                                                                                                                                          DerbyCar,
                                                                                                                                                                                  Druppel,
                                                                                                                                                                                         Frame,
                                                                                                                                                                                               FutureJet, 
                                                                                                                                                                                                       PlatedBox,
                                                                                                                                                                                                              Race,
                                                                                                                                                                                                                     Trike,
                                                                                                                                    };
        /// <summary>
        /// All thirteen middle parts; the three Legendary entries fill indexes 9, 10 and 12.
        /// </summary>
        public static readonly PartPathData[] All = new PartPathData[]{

                                                                                                                                        BanditBike, 
                                                                                                                                                      Classic,
                                                                                                                                                             ClassicScratched,
                                                                                                                                                                          DerbyCar,
                                                                                                                                                                                  Druppel,
                                                                                                                                                                                         Frame,
                                                                                                                                                                                               FutureJet, 
                                                                                                                                                                                                       PlatedBox,
                                                                                                                                                                                                              Race,
                                                                                                                                                                                                                     Tank,
                                                                                                                                                                                                                           Throne,
                                                                                                                                                                                                                                  Trike,
                                                                                                                                                                                                                                         Ufo,
                                                                                                                                    };

    }

    /// <summary>
    /// Each paint entry passes the prefab path twice, as both the first and the second argument.
    /// Other groups give a path under Textures as the second argument. All twelve paints are Common
    /// and pass null for CarStats, so both arrays match.
    /// </summary>
    public static class Paint
    {
        /// <summary>
        /// Both path arguments are Prefabs/Garage/Parts/Paint/BlackaStreet, and the id is
        /// Paint.BlackaStreet.
        /// </summary>
        public static readonly PartPathData BlackaStreet = new PartPathData( "Prefabs/Garage/Parts/Paint/BlackaStreet", "Prefabs/Garage/Parts/Paint/BlackaStreet", "Paint.BlackaStreet", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData BlueOcean = new PartPathData( "Prefabs/Garage/Parts/Paint/BlueOcean", "Prefabs/Garage/Parts/Paint/BlueOcean", "Paint.BlueOcean", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData BlueSky = new PartPathData( "Prefabs/Garage/Parts/Paint/BlueSky", "Prefabs/Garage/Parts/Paint/BlueSky", "Paint.BlueSky", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData FerrariRed = new PartPathData( "Prefabs/Garage/Parts/Paint/FerrariRed", "Prefabs/Garage/Parts/Paint/FerrariRed", "Paint.FerrariRed", PartType.Paint, Rarity.Common, null);
        /// <summary>
        /// Common like every paint. Paint has no Legendary entry, so no paint is missing from
        /// AllUnlockables.
        /// </summary>
        public static readonly PartPathData GoldenBoy = new PartPathData( "Prefabs/Garage/Parts/Paint/GoldenBoy", "Prefabs/Garage/Parts/Paint/GoldenBoy", "Paint.GoldenBoy", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData GoopGreen = new PartPathData( "Prefabs/Garage/Parts/Paint/GoopGreen", "Prefabs/Garage/Parts/Paint/GoopGreen", "Paint.GoopGreen", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData GreenJonko = new PartPathData( "Prefabs/Garage/Parts/Paint/GreenJonko", "Prefabs/Garage/Parts/Paint/GreenJonko", "Paint.GreenJonko", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData GreyAlum = new PartPathData( "Prefabs/Garage/Parts/Paint/GreyAlum", "Prefabs/Garage/Parts/Paint/GreyAlum", "Paint.GreyAlum", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData OrangePride = new PartPathData( "Prefabs/Garage/Parts/Paint/OrangePride", "Prefabs/Garage/Parts/Paint/OrangePride", "Paint.OrangePride", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData PurpleDream = new PartPathData( "Prefabs/Garage/Parts/Paint/PurpleDream", "Prefabs/Garage/Parts/Paint/PurpleDream", "Paint.PurpleDream", PartType.Paint, Rarity.Common, null);
        public static readonly PartPathData UnicornPink = new PartPathData( "Prefabs/Garage/Parts/Paint/UnicornPink", "Prefabs/Garage/Parts/Paint/UnicornPink", "Paint.UnicornPink", PartType.Paint, Rarity.Common, null);
        /// <summary>
        /// The last paint in both arrays.
        /// </summary>
        public static readonly PartPathData WhitePimpz = new PartPathData( "Prefabs/Garage/Parts/Paint/WhitePimpz", "Prefabs/Garage/Parts/Paint/WhitePimpz", "Paint.WhitePimpz", PartType.Paint, Rarity.Common, null);

        /// <summary>
        /// All twelve paints in alphabetical order, matching All.
        /// </summary>
        public static readonly PartPathData[] AllUnlockables = new PartPathData[]{

                                                                                                                                        BlackaStreet, 
                                                                                                                                                      BlueOcean,
                                                                                                                                                             BlueSky,
                                                                                                                                                                FerrariRed,
                                                                                                                                                                            GoldenBoy,
                                                                                                                                                                                  GoopGreen,
                                                                                                                                                                                           GreenJonko,
                                                                                                                                                                                                  GreyAlum,
                                                                                                                                                                                                          OrangePride,
                                                                                                                                                                                                                 PurpleDream,
                                                                                                                                                                                                                        UnicornPink,
                                                                                                                                                                                                                                WhitePimpz,
                                                                                                                                    };
        /// <summary>
        /// Same twelve entries as AllUnlockables, but a separate array that must be edited
        /// alongside it.
        /// </summary>
        public static readonly PartPathData[] All = new PartPathData[]{

                                                                                                                                        BlackaStreet, 
                                                                                                                                                      BlueOcean,
                                                                                                                                                             BlueSky,
                                                                                                                                                                FerrariRed,
                                                                                                                                                                            GoldenBoy,
                                                                                                                                                                                  GoopGreen,
                                                                                                                                                                                           GreenJonko,
                                                                                                                                                                                                  GreyAlum,
                                                                                                                                                                                                          OrangePride,
                                                                                                                                                                                                                 PurpleDream,
                                                                                                                                                                                                                        UnicornPink,
                                                                                                                                                                                                                                WhitePimpz,
                                                                                                                                    };

    }

    /// <summary>
    /// Wheel textures sit in a folder named Wheel with a capital W, unlike the lowercase back,
    /// front and mid folders. Several wheel texture files are not named after their field.
    /// FlamingWheels and HoverPad are Legendary, leaving six entries in AllUnlockables out of eight
    /// in All.
    /// </summary>
    public static class Wheel
    {
        /// <summary>
        /// The texture file is back1, not the field name.
        /// </summary>
        public static readonly PartPathData ClassicWheel = new PartPathData( "Prefabs/Garage/Parts/Wheel/ClassicWheel", "Textures/Garage/CarParts/Wheel/back1", "Wheel.ClassicWheel", PartType.Wheel, Rarity.Common, new CarStats(0, 0, 0));
        /// <summary>
        /// Legendary, and its texture file is flameWheel.
        /// </summary>
        public static readonly PartPathData FlamingWheels = new PartPathData( "Prefabs/Garage/Parts/Wheel/FlamingWheels", "Textures/Garage/CarParts/Wheel/flameWheel", "Wheel.FlamingWheels", PartType.Wheel, Rarity.Legendary, new CarStats(-5, 2, 7));
        /// <summary>
        /// Legendary; its texture file is spelled Hoverpad, with a lowercase p.
        /// </summary>
        public static readonly PartPathData HoverPad = new PartPathData( "Prefabs/Garage/Parts/Wheel/HoverPad", "Textures/Garage/CarParts/Wheel/Hoverpad", "Wheel.HoverPad", PartType.Wheel, Rarity.Legendary, new CarStats(1, 1, 3));
        /// <summary>
        /// Here the texture file name matches the field name exactly, MagnetPad.
        /// </summary>
        public static readonly PartPathData MagnetPad = new PartPathData( "Prefabs/Garage/Parts/Wheel/MagnetPad", "Textures/Garage/CarParts/Wheel/MagnetPad", "Wheel.MagnetPad", PartType.Wheel, Rarity.Common, new CarStats(1, 2, 0));
        /// <summary>
        /// The texture file is MonsterWheelBack.
        /// </summary>
        public static readonly PartPathData MonsterWheel = new PartPathData( "Prefabs/Garage/Parts/Wheel/MonsterWheel", "Textures/Garage/CarParts/Wheel/MonsterWheelBack", "Wheel.MonsterWheel", PartType.Wheel, Rarity.Common, new CarStats(2, 0, 1));
        public static readonly PartPathData PlatedWheel = new PartPathData( "Prefabs/Garage/Parts/Wheel/PlatedWheel", "Textures/Garage/CarParts/Wheel/platedWheel", "Wheel.PlatedWheel", PartType.Wheel, Rarity.Common, new CarStats(2, 0, 3));
        /// <summary>
        /// The texture file is back2, which pairs with back1 used by ClassicWheel.
        /// </summary>
        public static readonly PartPathData RaceWheel = new PartPathData( "Prefabs/Garage/Parts/Wheel/RaceWheel", "Textures/Garage/CarParts/Wheel/back2", "Wheel.RaceWheel", PartType.Wheel, Rarity.Common, new CarStats(0, 1, 1));
        /// <summary>
        /// The texture file is tank, without the word Wheel.
        /// </summary>
        public static readonly PartPathData TankWheel = new PartPathData( "Prefabs/Garage/Parts/Wheel/TankWheel", "Textures/Garage/CarParts/Wheel/tank", "Wheel.TankWheel", PartType.Wheel, Rarity.Common, new CarStats(4, 2, 0));

        /// <summary>
        /// The six Common wheels, with FlamingWheels and HoverPad left out.
        /// </summary>
        public static readonly PartPathData[] AllUnlockables = new PartPathData[]{

                                                                                                                                        ClassicWheel, 
                                                                                                                                                      MagnetPad,
                                                                                                                                                             MonsterWheel,
                                                                                                                                                                    PlatedWheel,
                                                                                                                                                                          RaceWheel,
                                                                                                                                                                                 TankWheel,
                                                                                                                                    };
        /// <summary>
        /// The two Legendary wheels sit right after ClassicWheel here. MagnetPad therefore moves
        /// from index 1 in AllUnlockables to index 3 in All, and every later wheel shifts by two.
        /// </summary>
        public static readonly PartPathData[] All = new PartPathData[]{

                                                                                                                                        ClassicWheel, 
                                                                                                                                                      FlamingWheels,
                                                                                                                                                             HoverPad,
                                                                                                                                                                    MagnetPad,
                                                                                                                                                                           MonsterWheel,
                                                                                                                                                                                  PlatedWheel,
                                                                                                                                                                                        RaceWheel,
                                                                                                                                                                                               TankWheel,
                                                                                                                                    };

    }

#endregion
}
namespace R
{
/// <summary>Tag class provides tags that can be accessedfrom code,
// example: if (otherGameObject.tag == Tag.Player) {}.</summary>
public static class Tag
{
    /// <summary>
    /// Untagged through GameController are Unity's built-in tags; the others must match tags set up
    /// in the editor. These fields are static readonly rather than const, so they cannot be used as
    /// switch case labels or attribute arguments.
    /// </summary>
    public static readonly string Untagged = "Untagged";
    public static readonly string Respawn = "Respawn";
    public static readonly string Finish = "Finish";
    /// <summary>
    /// Unity leaves objects tagged EditorOnly out of player builds.
    /// </summary>
    public static readonly string EditorOnly = "EditorOnly";
    /// <summary>
    /// Camera.main returns a camera carrying this tag.
    /// </summary>
    public static readonly string MainCamera = "MainCamera";
    public static readonly string Player = "Player";
    public static readonly string GameController = "GameController";
    /// <summary>
    /// Only a tag name; it has no link in code to the Parts.Decoration catalog.
    /// </summary>
    public static readonly string Decoration = "Decoration";
    /// <summary>
    /// A GameObject carries one tag, so an object tagged PlayerCar does not compare equal to this
    /// value.
    /// </summary>
    public static readonly string Car = "Car";
    public static readonly string PlayerCar = "PlayerCar";
    public static readonly string CameraParent = "CameraParent";
    public static readonly string Driver = "Driver";
    /// <summary>
    /// Lowercase; C# string equality is ordinal and case-sensitive, so a tag spelled Soldier would
    /// not match.
    /// </summary>
    public static readonly string soldier = "soldier";
    /// <summary>
    /// The last tag. A new tag needs a field here and a matching tag entry in the editor.
    /// </summary>
    public static readonly string Gun = "Gun";
}
/// <summary>Scene class provides scene name constants that can be accessed
/// from code, example: UnityEngine.SceneManagement.SceneManager.LoadScene(Scene.Demo).</summary>
public static class Scene
{
    /// <summary>
    /// Each value has to equal a scene name exactly, spaces and punctuation included, for
    /// SceneManager.LoadScene to find it. The scene must also be in the build settings. Member
    /// names cannot stand in for the values.
    /// </summary>
    public static readonly string TextMeshExample = "TextMeshExample";
    public static readonly string Demo = "Demo";
    /// <summary>
    /// The member drops the space that the value Example Scene keeps.
    /// </summary>
    public static readonly string ExampleScene = "Example Scene";
    public static readonly string DemoScene = "DemoScene";
    /// <summary>
    /// The value has two spaces after 01-, where the later numbered entries have one. The member
    /// drops the leading digits, the dash and the spaces.
    /// </summary>
    public static readonly string SingleLineTextMeshPro = "01-  Single Line TextMesh Pro";
    public static readonly string MultilineTextMeshPro = "02 - Multi-line TextMesh Pro";
    public static readonly string LineJustification = "03 - Line Justification";
    public static readonly string WordWrapping = "04 - Word Wrapping";
    public static readonly string StyleTags = "05 - Style Tags";
    public static readonly string ExtraRichTextExamples = "06 - Extra Rich Text Examples";
    /// <summary>
    /// Built from 07 - Superscript &amp; Subscript Example by dropping the number, the dash, the
    /// ampersand and the spaces.
    /// </summary>
    public static readonly string SuperscriptSubscriptExample = "07 - Superscript & Subscript Example";
    public static readonly string ImprovedTextAlignment = "08 - Improved Text Alignment";
    public static readonly string MarginTagExample = "09 - Margin Tag Example";
    public static readonly string BulletsNumberedListExample = "10 - Bullets & Numbered List Example";
    public static readonly string TheStyleTag = "11 - The Style Tag";
    public static readonly string LinkExample = "12 - Link Example";
    /// <summary>
    /// From 12a - Text Interactions the leading 12 is dropped but the a stays, giving
    /// aTextInteractions.
    /// </summary>
    public static readonly string aTextInteractions = "12a - Text Interactions";
    public static readonly string SoftHyphenation = "13 - Soft Hyphenation";
    public static readonly string MultiFontSprites = "14 - Multi Font & Sprites";
    public static readonly string InlineGraphicsSprites = "15 - Inline Graphics & Sprites";
    /// <summary>
    /// The member joins the words without raising their case, because the value is lowercase after
    /// its first word.
    /// </summary>
    public static readonly string Linkedtextoverflowmodeexample = "16 - Linked text overflow mode example";
    public static readonly string OldComputerTerminal = "17 - Old Computer Terminal";
    /// <summary>
    /// Both ampersands and the spaces are dropped: ScrollRect &amp; Masking &amp; Layout becomes
    /// ScrollRectMaskingLayout.
    /// </summary>
    public static readonly string ScrollRectMaskingLayout = "18 - ScrollRect & Masking & Layout";
    public static readonly string MaskingTextureSoftMask = "19 - Masking Texture & Soft Mask";
    public static readonly string InputFieldwithScrollbar = "20 - Input Field with Scrollbar";
    public static readonly string ScriptExample = "21 - Script Example";
    public static readonly string BasicScriptingExample = "22 - Basic Scripting Example";
    public static readonly string AnimatingVertexAttributes = "23 - Animating Vertex Attributes";
    public static readonly string SurfaceShaderExample = "24 - Surface Shader Example";
    public static readonly string TextMeshProTitle = "25 - TextMeshPro Title";
    /// <summary>
    /// Parentheses are dropped, so Benchmark (Floating Text) becomes BenchmarkFloatingText.
    /// </summary>
    public static readonly string BenchmarkFloatingText = "Benchmark (Floating Text)";
    public static readonly string BenchmarkPointSizes = "Benchmark (Point Sizes)";
    public static readonly string BenchmarkScript = "Benchmark (Script)";
    public static readonly string BenchmarkShaderPerf = "Benchmark (Shader Perf)";
    public static readonly string DistanceFieldShaderCheck = "Distance Field Shader Check";
    public static readonly string iOSHapticFeedbackExampleScene = "iOSHapticFeedbackExampleScene";
    public static readonly string TestScene = "TestScene";
    /// <summary>
    /// The value keeps the underscore in UM_Preview, while the member name UMPreview does not.
    /// </summary>
    public static readonly string UMPreview = "UM_Preview";
    public static readonly string UMAdExample = "UM_AdExample";
    public static readonly string UMBillingPreview = "UM_BillingPreview";
    public static readonly string UMGameServiceBasics = "UM_GameServiceBasics";
    public static readonly string UMCameraAndGalleryExample = "UM_CameraAndGalleryExample";
    public static readonly string UMGalleryMultipleImagesExample = "UM_GalleryMultipleImagesExample";
    public static readonly string UMNotificationsExample = "UM_NotificationsExample";
    public static readonly string PMBillingExample = "PM_BillingExample";
    public static readonly string UMSocailExample = "UM_SocailExample";
    public static readonly string RTMGameExample = "RTM_GameExample";
    public static readonly string TBMGameMenu = "TBM_GameMenu";
    public static readonly string AdvertisingAPI = "AdvertisingAPI";
    public static readonly string BillingAPI = "BillingAPI";
    public static readonly string GameCircleAPI = "GameCircleAPI";
    public static readonly string AMNPlayMakerBillingSample = "AMN_PlayMakerBilling_Sample";
    /// <summary>
    /// Preview1, Preview2 and Preview3 are three separate scene names; the digit is part of each
    /// value.
    /// </summary>
    public static readonly string Preview3 = "Preview3";
    public static readonly string GoogleAdExample = "GoogleAdExample";
    public static readonly string GoogleAdPrefabSolutionExample = "GoogleAdPrefabSolutionExample";
    /// <summary>
    /// Trailing digits stay in member names; only leading numbers, as in the TextMesh Pro entries,
    /// are dropped.
    /// </summary>
    public static readonly string BillingExample12 = "BillingExample12";
    public static readonly string BillingImplementationExample = "BillingImplementationExample";
    public static readonly string AddressBookExample = "AddressBookExample";
    public static readonly string NativePopUpsEx = "NativePopUpsEx";
    public static readonly string Notifications = "Notifications";
    public static readonly string OtherFeatures = "OtherFeatures";
    public static readonly string PMActionTest = "PMActionTest";
    public static readonly string PermissionsAPIExample = "PermissionsAPIExample";
    public static readonly string UseAPIFromJSExample = "UseAPIFromJSExample";
    public static readonly string CustomLeaderborUIExample = "CustomLeaderborUIExample";
    public static readonly string FriendsLoadExample = "FriendsLoadExample";
    public static readonly string GoogleFitExample = "GoogleFitExample";
    public static readonly string PlayServiceExample = "PlayServiceExample";
    public static readonly string PlusButtonExample = "PlusButtonExample";
    public static readonly string QuestsAndEventsExample = "QuestsAndEventsExample";
    /// <summary>
    /// The member RTMExample drops the underscore from RTM_Example, next to RTMGameExample, which
    /// is built the same way.
    /// </summary>
    public static readonly string RTMExample = "RTM_Example";
    public static readonly string SavedGamesExample = "SavedGamesExample";
    public static readonly string TBMExample = "TBM_Example";
    public static readonly string BillingWithPlaymakerExample = "BillingWithPlaymakerExample";
    public static readonly string MobileExample = "MobileExample";
    public static readonly string SocialSharing = "SocialSharing";
    public static readonly string AnalyticsUseExample = "AnalyticsUseExample";
    public static readonly string Example = "Example";
    public static readonly string NoCodingExample = "NoCodingExample";
    public static readonly string GoogleAdPlaymakerUseExample = "GoogleAdPlaymakerUseExample";
    public static readonly string Preview1 = "Preview1";
    public static readonly string BillingExample44 = "BillingExample44";
    public static readonly string CustomLeaderBoardGUIExample = "CustomLeaderBoardGUIExample";
    /// <summary>
    /// A separate scene from FriendsLoadExample; the trailing 3 belongs to the value.
    /// </summary>
    public static readonly string FriendsLoadExample3 = "FriendsLoadExample3";
    public static readonly string GameCenterGeneral = "GameCenterGeneral";
    /// <summary>
    /// Dashes are dropped: Peer-To-PeerGameExample gives PeerToPeerGameExample.
    /// </summary>
    public static readonly string PeerToPeerGameExample = "Peer-To-PeerGameExample";
    /// <summary>
    /// Both underscores are removed in the member name.
    /// </summary>
    public static readonly string RTMMultiplayerExample = "RTM_Multiplayer_Example";
    public static readonly string TMBMultiplayerExample = "TMB_Multiplayer_Example";
    public static readonly string CloudKitExampleScene = "CloudKitExampleScene";
    public static readonly string GameSavesExample = "GameSavesExample";
    public static readonly string JSExample = "JSExample";
    public static readonly string MediaExample = "MediaExample";
    public static readonly string NativeIOSActionsExample = "NativeIOSActionsExample";
    public static readonly string NotificationExample = "NotificationExample";
    public static readonly string PopUpsAndAppEventsHandler = "PopUpsAndAppEventsHandler";
    public static readonly string ReplayKitExampleScene = "ReplayKitExampleScene";
    public static readonly string SocialPostingExample = "SocialPostingExample";
    public static readonly string iCloudExampleScene = "iCloudExampleScene";
    public static readonly string TvCloud = "TvCloud";
    public static readonly string TvGameCenterExample = "TvGameCenterExample";
    public static readonly string TvInAppsExample = "TvInAppsExample";
    public static readonly string MobilePopUpsExample = "MobilePopUpsExample";
    /// <summary>
    /// The value In_AppPurchases keeps its underscore; the member InAppPurchases does not.
    /// </summary>
    public static readonly string InAppPurchases = "In_AppPurchases";
    public static readonly string Multimedia = "Multimedia";
    public static readonly string PopUpExample = "PopUpExample";
    public static readonly string Preview2 = "Preview2";
    public static readonly string UITestScene = "UITestScene";
    public static readonly string Credits = "Credits";
    public static readonly string Descent = "Descent";
    public static readonly string Game = "Game";
    public static readonly string Garage = "Garage";
    public static readonly string PlayerShip = "PlayerShip";
    public static readonly string Settings = "Settings";
    public static readonly string Shop = "Shop";
    public static readonly string Tavern = "Tavern";
    public static readonly string TitleScreen = "TitleScreen";
    public static readonly string wtfperformance = "wtfperformance";
    public static readonly string BraveLorSplash = "BraveLorSplash";
    public static readonly string SplashScreen = "SplashScreen";
    /// <summary>
    /// The member drops the space that the value Handmade Overview keeps.
    /// </summary>
    public static readonly string HandmadeOverview = "Handmade Overview";
    public static readonly string LootChestScene = "LootChestScene";
    public static readonly string PathSpriteTestScene = "PathSpriteTestScene";
    public static readonly string DraranixTest = "DraranixTest";
    public static readonly string Sakuga = "Sakuga";
    /// <summary>
    /// Spaces are dropped without capitalizing the later words, giving Sandbackgroundobjects.
    /// </summary>
    public static readonly string Sandbackgroundobjects = "Sand background objects";
    public static readonly string carpainttest = "carpainttest";
    public static readonly string cointrail = "cointrail";
    public static readonly string derpscene = "derpscene";
    public static readonly string ingameUItest = "ingameUItest";
    public static readonly string leaderboard = "leaderboard";
    /// <summary>
    /// The value ramp test contains a space that the member omits.
    /// </summary>
    public static readonly string ramptest = "ramp test";
    public static readonly string draranixparticleplayground = "draranixparticleplayground";
    /// <summary>
    /// Built from screen shaker demo by removing the spaces.
    /// </summary>
    public static readonly string screenshakerdemo = "screen shaker demo";
    public static readonly string JsonNetSample = "JsonNetSample";
    public static readonly string PickerTest = "PickerTest";
    public static readonly string VerticalCalendar = "VerticalCalendar";
    public static readonly string ReorderableList = "ReorderableList";
    /// <summary>
    /// The spaces in Selection Box Test are dropped in the member name.
    /// </summary>
    public static readonly string SelectionBoxTest = "Selection Box Test";
    /// <summary>
    /// The last scene. A new scene needs a field here whose value matches its scene name exactly,
    /// plus an entry in the build settings.
    /// </summary>
    public static readonly string SerializeTest = "SerializeTest";
}
}
