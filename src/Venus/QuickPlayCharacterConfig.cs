using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus {
    /// <summary>
    /// Character config loaded when you start a run from the editor
    /// </summary>
    public class QuickPlayCharacterConfig : QuickPlayManager<CharacterConfig, QuickPlayCharacterConfig> 
    {
    }
}
