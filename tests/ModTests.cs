/*
 * The mod as the game runs it: ModWallPatch's static constructor patches, then the game's checks
 * and the place worker are called as the game calls them.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using BetterCV;
using HarmonyLib;
using RimWorld;
using Verse;
using Xunit;

public class ModTests {
    static ThingDef Def(LinkFlags? link, bool overWall = false, bool smoothed = false) {
        var def = new ThingDef { building = new BuildingProperties { canPlaceOverWall = overWall, isSmoothed = smoothed } };
        if (link != null) { def.graphicData = new GraphicData { linkFlags = link.Value }; }
        def.blueprintDef = new ThingDef { entityDefToBuild = def };
        return def;
    }

    static readonly ThingDef Wall = Def(LinkFlags.Wall), Table = Def(LinkFlags.None), Mount = Def(null, overWall: true);
    static readonly Thing WallThing = new Thing { def = Wall };

    static ModTests() {
        RuntimeHelpers.RunClassConstructor(typeof(ModWallPatch).TypeHandle);
    }

    static AcceptanceReport Place(Thing edifice) {
        var map = new Map();
        if (edifice != null) { map.edifices[new IntVec3()] = edifice; }
        return new PlaceWorker_OnWall().AllowsPlacing(Mount, new IntVec3(), new Rot4(), map);
    }

    [Fact]
    public void StartPatchesTheThreeChecks() {
        var patched = Harmony.GetAllPatchedMethods().Where(m => Harmony.GetPatchInfo(m).Postfixes.Any(p => p.owner == "BetterCV"));
        Assert.Equal(new[] { "BlocksConstruction", "CanPlaceBlueprintOver", "SpawningWipes" }, patched.Select(m => m.Name).OrderBy(n => n));
    }

    [Fact]
    public void PlansOverWallSmoothedStoneAndPlannedWall() {
        Assert.True(GenConstruct.CanPlaceBlueprintOver(Mount, Wall));
        Assert.True(GenConstruct.CanPlaceBlueprintOver(Mount, Def(LinkFlags.None, smoothed: true)));
        Assert.True(GenConstruct.CanPlaceBlueprintOver(Mount, Wall.blueprintDef));
        Assert.False(GenConstruct.CanPlaceBlueprintOver(Table, Wall));
        Assert.False(GenConstruct.CanPlaceBlueprintOver(Mount, Def(null, smoothed: true)));
    }

    [Fact]
    public void WallDoesNotBlockBlueprintFrameOrThing() {
        Assert.False(GenConstruct.BlocksConstruction(new Blueprint { def = Mount.blueprintDef }, WallThing));
        Assert.False(GenConstruct.BlocksConstruction(new Frame { def = new ThingDef { entityDefToBuild = Mount } }, WallThing));
        Assert.False(GenConstruct.BlocksConstruction(new Thing { def = Mount }, WallThing));
        Assert.True(GenConstruct.BlocksConstruction(new Blueprint { def = new ThingDef { entityDefToBuild = new BuildableDef() } }, WallThing));
        Assert.True(GenConstruct.BlocksConstruction(new Blueprint { def = Table.blueprintDef }, WallThing));
    }

    [Fact]
    public void SpawningKeepsTheWall() {
        Assert.False(GenSpawn.SpawningWipes(Mount, Wall));
        Assert.True(GenSpawn.SpawningWipes(Table, Wall));
    }

    [Fact]
    public void PlaceWorkerNeedsWallOrSmoothedEdifice() {
        Assert.True(Place(WallThing).Accepted);
        Assert.True(Place(new Thing { def = Def(null, smoothed: true) }).Accepted);
        foreach (var edifice in new[] { null, new Thing(), new Thing { def = Mount }, new Thing { def = Table } }) {
            Assert.Equal("MessagePlacementOnSupport", Place(edifice).Reason);
        }
    }
}
