/*
 * Placement rule for wall-mounted buildings: a cell is accepted only if its edifice is smoothed or
 * wall-linked, and otherwise the support message is returned.
 */
using Verse;
using RimWorld;

namespace BetterCV {
    public class PlaceWorker_OnWall : PlaceWorker {
        public override AcceptanceReport AllowsPlacing(BuildableDef checkingDef, IntVec3 loc, Rot4 rot, Map map, Thing thingToIgnore = null, Thing thing = null)
        {
            var edifice = loc.GetEdifice(map);
            if (edifice == null) {
                return "MessagePlacementOnSupport".Translate();
            }

            if (edifice.def == null) {
                return "MessagePlacementOnSupport".Translate();
            }

            // This check comes before the graphicData check, so a smoothed edifice without
            // graphicData is still accepted.
            if (edifice.def.IsSmoothed) {
                return AcceptanceReport.WasAccepted;
            }

            if (edifice.def.graphicData == null) {
                return "MessagePlacementOnSupport".Translate();
            }

            // Edifices that exist but do not link as walls, such as furniture, are refused.
            if (!edifice.def.graphicData.linkFlags.HasFlag(LinkFlags.Wall)) {
                return "MessagePlacementOnSupport".Translate();
            }
            
            return AcceptanceReport.WasAccepted;
        }
    }
}
