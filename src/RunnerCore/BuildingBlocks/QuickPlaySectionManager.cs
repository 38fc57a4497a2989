/*
 * Quick-play manager that holds a single Section asset, with the base behavior.
 */
namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class QuickPlaySectionManager : QuickPlayManager<Section, QuickPlaySectionManager>
    {
    }
}
