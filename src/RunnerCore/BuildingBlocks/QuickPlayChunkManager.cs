/*
 * Quick-play manager that holds a single Chunk asset, using the shared base behavior.
 */
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class QuickPlayChunkManager : QuickPlayManager<Chunk, QuickPlayChunkManager>
    {
    }
}
