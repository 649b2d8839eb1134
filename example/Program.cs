/*
 * Does the game's part of starting the mod: runs the static constructor of each class marked
 * [StaticConstructorOnStartup], then asks the game's checks about a wall mount as a player plans
 * and builds it. The tests start the mod and make their defs here too.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using BetterCV;
using RimWorld;
using Verse;

public static class GameStart {
    public static readonly ThingDef Wall = Def(LinkFlags.Wall), Stone = Def(smoothed: true), Table = Def(), Mount = Def(overWall: true);
    public static readonly Thing WallThing = new Thing { def = Wall };

    static ThingDef Def(LinkFlags link = LinkFlags.None, bool overWall = false, bool smoothed = false) {
        var def = new ThingDef { graphicData = new GraphicData { linkFlags = link } };
        def.building = new BuildingProperties { canPlaceOverWall = overWall, isSmoothed = smoothed };
        def.blueprintDef = new ThingDef { entityDefToBuild = def };
        return def;
    }

    public static void Start() {
        foreach (var type in typeof(ModWallPatch).Assembly.GetTypes().Where(t => t.IsDefined(typeof(StaticConstructorOnStartupAttribute), false))) {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }

    // Asks the place worker about a wall mount on a map whose one cell holds the edifice, if any.
    public static AcceptanceReport Place(Thing edifice) {
        var map = new Map();
        if (edifice != null) { map.edifices[new IntVec3()] = edifice; }
        return new PlaceWorker_OnWall().AllowsPlacing(Mount, new IntVec3(), new Rot4(), map);
    }

    static void Show(string check, object answer) => Console.WriteLine($"{check}: {answer}");

    static void Main() {
        Start();

        Show("plan over wall", GenConstruct.CanPlaceBlueprintOver(Mount, Wall));
        Show("plan over smoothed stone", GenConstruct.CanPlaceBlueprintOver(Mount, Stone));
        Show("plan over planned wall", GenConstruct.CanPlaceBlueprintOver(Mount, Wall.blueprintDef));
        Show("plan table over wall", GenConstruct.CanPlaceBlueprintOver(Table, Wall));
        Show("wall blocks blueprint", GenConstruct.BlocksConstruction(new Blueprint { def = Mount.blueprintDef }, WallThing));
        Show("wall blocks frame", GenConstruct.BlocksConstruction(new Frame { def = new ThingDef { entityDefToBuild = Mount } }, WallThing));
        Show("wall blocks thing", GenConstruct.BlocksConstruction(new Thing { def = Mount }, WallThing));
        Show("spawning wipes wall", GenSpawn.SpawningWipes(Mount, Wall));
        Show("table spawning wipes wall", GenSpawn.SpawningWipes(Table, Wall));
        foreach (var (cell, edifice) in new[] { ("wall", WallThing), ("smoothed stone", new Thing { def = Stone }), ("table", new Thing { def = Table }), ("empty cell", null) }) {
            var report = Place(edifice);
            Show("place on " + cell, report.Accepted ? "accepted" : report.Reason);
        }
    }
}
