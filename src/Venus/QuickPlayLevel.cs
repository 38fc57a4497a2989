using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus {

    /// <summary>
    /// Level loaded when you start a run from the editor
    /// </summary>
    public class QuickPlayLevel : QuickPlayManager<LevelConfig, QuickPlayLevel>
    {
    }
}
