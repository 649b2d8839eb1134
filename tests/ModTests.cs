/*
 * The mod as the game runs it: started as the example starts it, then the game's checks and the
 * place worker are called as the game calls them.
 */
using System.Linq;
using HarmonyLib;
using RimWorld;
using Verse;
using Xunit;
using static GameStart;

/// <summary>
/// Starts the mod once, before any test, then calls the stubbed game checks and the wall-mount
/// place worker with the defs made in GameStart. Where an assertion differs from a stub's plain
/// building rule, a patch installed by Start is at work.
/// </summary>
public class ModTests {
    /// <summary>
    /// This def has no graphicData, so it counts as smoothed only through IsSmoothed: planning over
    /// it is refused, but placing on it is accepted.
    /// </summary>
    static readonly ThingDef SmoothedWithoutGraphic = new ThingDef { building = new BuildingProperties { isSmoothed = true } };

    static ModTests() {
        // RunClassConstructor never reruns a constructor that has already run, so the patches are
        // applied once even though Main also calls Start.
        Start();
    }

    [Fact]
    public void StartPatchesTheThreeChecks() {
        // Sorting makes the comparison independent of the order in which Harmony lists the patched
        // methods.
        var patched = Harmony.GetAllPatchedMethods().Select(m => m.Name).OrderBy(n => n);
        Assert.Equal(new[] { "BlocksConstruction", "CanPlaceBlueprintOver", "SpawningWipes" }, patched);
    }

    [Fact]
    public void PlansOverWallSmoothedStoneAndPlannedWall() {
        Assert.True(GenConstruct.CanPlaceBlueprintOver(Mount, Wall));
        Assert.True(GenConstruct.CanPlaceBlueprintOver(Mount, Stone));
        Assert.True(GenConstruct.CanPlaceBlueprintOver(Mount, Wall.blueprintDef));
        Assert.False(GenConstruct.CanPlaceBlueprintOver(Table, Wall));
        Assert.False(GenConstruct.CanPlaceBlueprintOver(Mount, SmoothedWithoutGraphic));
    }

    [Fact]
    public void WallDoesNotBlockBlueprintFrameOrThing() {
        Assert.False(GenConstruct.BlocksConstruction(new Blueprint { def = Mount.blueprintDef }, WallThing));
        Assert.False(GenConstruct.BlocksConstruction(new Frame { def = new ThingDef { entityDefToBuild = Mount } }, WallThing));
        Assert.False(GenConstruct.BlocksConstruction(new Thing { def = Mount }, WallThing));
        // The built def here is a bare BuildableDef rather than a ThingDef, and the wall still
        // blocks it.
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
        Assert.True(Place(new Thing { def = SmoothedWithoutGraphic }).Accepted);
        // The cases are an empty cell, a thing with no def, a def with neither building nor
        // graphic, and a table.
        foreach (var edifice in new[] { null, new Thing(), new Thing { def = new ThingDef() }, new Thing { def = Table } }) {
            Assert.Equal("MessagePlacementOnSupport", Place(edifice).Reason);
        }
    }
}
