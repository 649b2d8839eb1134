/*
 * Lets buildings whose def has canPlaceOverWall set coexist with walls and smoothed stone, using
 * Harmony postfixes on three vanilla construction and spawn checks. The static constructor runs at
 * game startup and applies every patch class in this assembly. Each postfix applies the same test:
 * the old thing is wall-linked or smoothed, and the new def's building allows placement over
 * walls. When that test holds, the postfix overrides the vanilla result; otherwise it leaves it
 * alone. The outcome is that such blueprints may be placed over a wall, the wall does not block
 * building, and the wall is not wiped on spawn.
 */
using System.Reflection;
using HarmonyLib;
using Verse;
using RimWorld;

namespace BetterCV {
    [StaticConstructorOnStartup]
    public static class ModWallPatch {
        static ModWallPatch() {
            Harmony harmony = new Harmony("BetterCV");
            harmony.PatchAll(Assembly.GetExecutingAssembly());
        }
    }

    [HarmonyPatch(typeof(GenConstruct), nameof(GenConstruct.BlocksConstruction))]
    public static class BlocksConstruction {

        [HarmonyPostfix]
        public static void Postfix(Thing constructible, Thing t, ref bool __result) {
            ThingDef ent;

            // A blueprint's own def already has entityDefToBuild, so it is used directly.
            if (constructible is Blueprint) {
                ent = constructible.def;
            }
            else if (constructible is Frame) {
                // For a frame, going through the built def's blueprintDef gives a def whose
                // entityDefToBuild is the thing being built, matching the other two branches.
                ent = constructible.def.entityDefToBuild.blueprintDef;
            }
            else {
                ent = constructible.def.blueprintDef;
            }

            // Terrain or other non-ThingDef builds are left to the vanilla result.
            if (!(ent.entityDefToBuild is ThingDef newBuild)) { return; }

            if (t.def.graphicData != null && (t.def.graphicData.linkFlags.HasFlag(LinkFlags.Wall) || t.def.IsSmoothed)) {
                if (newBuild.building != null && newBuild.building.canPlaceOverWall) {
                    // Setting false stops the wall from counting as an obstacle, so construction
                    // can proceed.
                    __result = false;
                }
            }            
        }
    }

    [HarmonyPatch(typeof(GenConstruct), nameof(GenConstruct.CanPlaceBlueprintOver))]
    public static class CanPlaceBlueprintOver {
        [HarmonyPostfix]
        public static void Postfix(BuildableDef newDef, ThingDef oldDef, ref bool __result) {
            if (!(newDef is ThingDef newThing)) { return; }
            // BuiltDefOf judges an existing blueprint or frame by what it will build, so a planned
            // wall also counts.
            if (!(GenConstruct.BuiltDefOf(oldDef) is ThingDef oldThing)) { return; }
            if (oldThing.graphicData == null) { return; }

            if (oldThing.graphicData.linkFlags.HasFlag(LinkFlags.Wall) || oldThing.IsSmoothed) {
                if (newThing.building != null && newThing.building.canPlaceOverWall) {
                    // Setting true only ever loosens placement; other cases keep the vanilla
                    // answer.
                    __result = true;
                }
            }
        }
    }

    [HarmonyPatch(typeof(GenSpawn), nameof(GenSpawn.SpawningWipes))]
    public static class SpawningWipes {
        [HarmonyPostfix]
        public static void Postfix(BuildableDef newEntDef, BuildableDef oldEntDef, ref bool __result) {
            if (!(newEntDef is ThingDef newThing)) { return; }
            if (!(oldEntDef is ThingDef oldThing)) { return; }
            if (oldThing.graphicData == null) { return; }

            if (oldThing.graphicData.linkFlags.HasFlag(LinkFlags.Wall) || oldThing.IsSmoothed) {
                if (newThing.building != null && newThing.building.canPlaceOverWall) {
                    // Setting false keeps the wall in place when the new building spawns.
                    __result = false;
                }
            }
        }
    }
}
