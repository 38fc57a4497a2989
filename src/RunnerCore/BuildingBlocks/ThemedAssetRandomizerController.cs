/*
 * Re-randomizes every ChunkRandomizer under this asset each time the ThemedAsset reports a spawn,
 * using the shared UnityRandomGen.DefaultRandom.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    [RequireComponent(typeof(ThemedAsset))]
    public class ThemedAssetRandomizerController : MonoBehaviour 
    {
        private ChunkRandomizer[] _randomizers;

        void Awake () 
        {
            // Passing true includes inactive children, so randomizers under disabled objects are
            // also found and initialized.
            _randomizers = GetComponentsInChildren<ChunkRandomizer>(true);
            var asset = GetComponent<ThemedAsset>();
            asset.OnAssetSpawned.AddListener(ThemedAsset_OnAssetPlaced);
            foreach(var rand in _randomizers)
            {
                rand.Initialize();
            }
        }

        private void ThemedAsset_OnAssetPlaced()
        {
            var random = UnityRandomGen.DefaultRandom;

            foreach (var rand in _randomizers)
            {
                rand.ApplyRandomizer(random);
            }
        }
    }
}
