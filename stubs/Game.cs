/*
 * Stand-in for the game (its Verse and RimWorld namespaces), not the game: only what the mod uses,
 * with the game's own answers kept plain.
 */
using System;
using System.Collections.Generic;
using RimWorld;
using Verse;

namespace Verse {
    public class StaticConstructorOnStartupAttribute : Attribute { }

    [Flags]
    public enum LinkFlags { None, Wall }

    public class GraphicData {
        public LinkFlags linkFlags;
    }

    public class BuildableDef {
        public ThingDef blueprintDef;
    }

    public class ThingDef : BuildableDef {
        public BuildableDef entityDefToBuild;
        public GraphicData graphicData;
        public BuildingProperties building;

        public bool IsSmoothed => building != null && building.isSmoothed;
    }

    public class Thing {
        public ThingDef def;
    }

    public struct IntVec3 {
        public int x, z;
    }

    public struct Rot4 { }

    // The edifice of each cell; a cell without one is empty.
    public class Map {
        public Dictionary<IntVec3, Thing> edifices = new Dictionary<IntVec3, Thing>();
    }

    public static class GridsUtility {
        public static Thing GetEdifice(this IntVec3 c, Map map) => map.edifices.TryGetValue(c, out Thing t) ? t : null;
    }

    public static class Translator {
        // No translations are loaded, so a key stands for itself.
        public static string Translate(this string key) => key;
    }

    public struct AcceptanceReport {
        public bool Accepted;
        public string Reason;

        public static AcceptanceReport WasAccepted => new AcceptanceReport { Accepted = true };

        public static implicit operator AcceptanceReport(string reason) => new AcceptanceReport { Reason = reason };
    }

    public abstract class PlaceWorker {
        public virtual AcceptanceReport AllowsPlacing(BuildableDef checkingDef, IntVec3 loc, Rot4 rot, Map map, Thing thingToIgnore = null, Thing thing = null) => AcceptanceReport.WasAccepted;
    }

    public static class GenSpawn {
        // A spawning building wipes the building in its cell.
        public static bool SpawningWipes(BuildableDef newEntDef, BuildableDef oldEntDef) =>
            newEntDef is ThingDef n && n.building != null && oldEntDef is ThingDef o && o.building != null;
    }
}

namespace RimWorld {
    public class BuildingProperties {
        public bool canPlaceOverWall;
        public bool isSmoothed;
    }

    public class Blueprint : Thing { }

    public class Frame : Thing { }

    public static class GenConstruct {
        // A blueprint's or frame's def builds its entityDefToBuild; any other def builds itself.
        public static BuildableDef BuiltDefOf(ThingDef def) => def.entityDefToBuild ?? def;

        // A building other than the thing being built blocks it.
        public static bool BlocksConstruction(Thing constructible, Thing t) => t != constructible && t.def.building != null;

        // A building may not be planned over a building, standing or planned.
        public static bool CanPlaceBlueprintOver(BuildableDef newDef, ThingDef oldDef) =>
            !(newDef is ThingDef n && n.building != null && BuiltDefOf(oldDef) is ThingDef o && o.building != null);
    }
}
