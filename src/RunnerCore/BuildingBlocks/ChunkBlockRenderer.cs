/*
 * Instantiates themed visuals for a chunk's blocks, boundary streaks and asset placers, and merges
 * many of their static meshes into a few combined meshes per material. Initialize must run first
 * to bind the chunk and hook its despawn event. SpawnBlockAssets then spreads the work over
 * frames, collects mesh renderers into the per-material cache, and finally queues one combining
 * coroutine per material on the shared WorkerQueue. Baked meshes live on pooled child objects
 * under the CombinedMeshes object made in Awake. CleanupBlockAssets runs when the chunk despawns:
 * it returns spawned assets to the pool, destroys baked meshes and parks their children for reuse.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Pooling;
using NORLAFEN.Components.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class ChunkBlockRenderer : MonoBehaviour
    {
        /// <summary>
        /// One renderer queued for combining, together with the transform whose matrix places it;
        /// KeepLocalPosition chooses the renderer's own matrix over Parent's.
        /// </summary>
        private struct MeshToCombine
        {
            public bool KeepLocalPosition;
            public MeshFilter MeshFilter;
            public MeshRenderer Renderer;
            public Transform Parent;
        }

        /// <summary>
        /// A reusable child object that holds one baked mesh; instances move between the in-use and
        /// available lists instead of being destroyed.
        /// </summary>
        private class CombinedTransformChild
        {
            public MeshFilter Filter;
            public MeshRenderer Renderer;
            public Transform Transform;
        }

        /// <summary>
        /// Vertex budget per baked mesh; CombineMeshes starts a new batch before a batch would
        /// reach it.
        /// </summary>
        private const int kMaxVertices = 20000;

        private Chunk _chunk;
        private SpawnPool _blockPool;
        private GameObject _combined;
        /// <summary>
        /// Every instance spawned from the pool for this chunk, kept so cleanup can despawn them.
        /// </summary>
        private List<ThemedAsset> _spawnedAssets = new List<ThemedAsset>();

        // Combinable meshes organized per material
        private Dictionary<Material, List<MeshToCombine>> _combinableCache =
            new Dictionary<Material, List<MeshToCombine>>();

        /// <summary>
        /// Children currently showing a baked mesh, and children freed by cleanup; Bake takes from
        /// the end of the available list before it creates a new one.
        /// </summary>
        private List<CombinedTransformChild> _combinedTransformChildrenInUse = new List<CombinedTransformChild>();
        private List<CombinedTransformChild> _combinedTransformChildrenAvailable = new List<CombinedTransformChild>();

        /// <summary>
        /// Coroutine that yields after each block and after each boundary streak, so a chunk's
        /// setup spreads over several frames. Only blocks that are active in the hierarchy and use
        /// a block model get visuals. The pool is stored here because SpawnAsset and cleanup both
        /// use it.
        /// </summary>
        public IEnumerator SpawnBlockAssets(RunnerCoreThemeAdapter theme, SpawnPool pool, int currentSpawn, NorlafenRandom random)
        {
            _blockPool = pool;

            foreach (var block in _chunk.Blocks)
            {
                if (block.Config.UseBlockModel && block.gameObject.activeInHierarchy)
                {
                    var blockAssets = theme.RequestAssets(block.AssetType);
                    if (blockAssets != null && blockAssets.Length > 0)
                    {
                        ThemedAsset assetPrefab = null;
                        // A non-negative variant picks a fixed asset and wraps by modulo, so
                        // variant 5 with 3 assets gives index 2. A negative variant picks a random
                        // index in [0, Length).
                        if (block.VisualVariant >= 0)
                        {
                            assetPrefab = blockAssets[block.VisualVariant % (blockAssets.Length)];
                        }
                        else
                        {
                            assetPrefab = blockAssets[Random.Range(0, blockAssets.Length)];
                        }

                        // Blocks cleared on revive get a real pooled instance, which can be
                        // removed later. Other blocks are not spawned at all: the requested
                        // asset's renderers are only read into the combine cache, left enabled,
                        // and positioned by the block's transform.
                        if (block.Config.ShouldClearOnRevive)
                        {
                            SpawnAsset(assetPrefab, Vector3.zero, block.transform);
                        }
                        else
                        {
                            GenerateCombinableCache(assetPrefab, block.transform, false, false);
                        }
                    }
                }

                yield return null;
            }

            if (_chunk.Info.SpawnBoundaryAssets)
            {
                foreach (var boundaryStreak in _chunk.Info.BoundaryStreaks)
                {
                    // Boundary assets are laid end to end along z until the scaled length is used
                    // up. For example, a Length of 2 gives 8, and an asset with CellDepth 3 leaves
                    // 5 and moves the offset 3 forward.
                    var streakLength = boundaryStreak.Length * 4;
                    var offset = boundaryStreak.StartOffset;
                    while (streakLength > 0)
                    {
                        var assetResult = theme.GetBoundaryAsset(boundaryStreak.Side, streakLength, currentSpawn, random);
                        // No slot means nothing fits the remaining length, so the streak is
                        // abandoned rather than looping forever.
                        if (assetResult.Slot == null)
                        {
                            Debug.LogErrorFormat(this, "Couldn't find a Boundary asset for side {0} and length {1}", boundaryStreak.Side, streakLength);
                            break;
                        }

                        var asset = SpawnAsset(assetResult.Prefab, WorldConstants.WorldFromCellPosition(offset), _chunk.transform);
                        // Boundary instances are spawned, then their renderers are disabled so
                        // only the combined mesh draws them; their own matrices keep each piece at
                        // its offset.
                        GenerateCombinableCache(asset, _chunk.transform, true, true);

                        streakLength -= (int)assetResult.Slot.CellDepth;
                        offset.z += (int)assetResult.Slot.CellDepth;
                    }

                    yield return null;
                }
            }

            // Placer assets are spawned but not added to the combine cache, so they keep drawing
            // themselves; an empty or null asset list only logs an error.
            foreach (var placer in _chunk.AssetPlacers)
            {
                var assets = theme.RequestAssets(placer.AssetType);
                SpawnRandomAsset(assets, Vector3.zero, placer.transform);
            }

            // Combine meshes
            CombineAndAssign();

            yield return null;
        }

        /// <summary>
        /// Adds each single-material MeshRenderer under the asset to the cache list for its shared
        /// material, creating that list on first use. It then sets the renderer enabled unless
        /// disableRenderer is set. Renderers with several materials are left untouched and keep
        /// drawing on their own.
        /// </summary>
        private void GenerateCombinableCache(ThemedAsset asset, Transform parent, bool keepLocalPosition, bool disableRenderer)
        {
            MeshRenderer[] meshRenderers = asset.GetComponentsInChildren<MeshRenderer>();
            foreach (var renderer in meshRenderers)
            {
                // Ignore MeshRenderers when a single Mesh has multiple materials
                if (renderer != null && renderer.sharedMaterials.Length == 1)
                {
                    var mat = renderer.sharedMaterial;

                    if (_combinableCache.ContainsKey(mat))
                    {
                        _combinableCache[mat].Add(new MeshToCombine()
                        {
                            KeepLocalPosition = keepLocalPosition,
                            MeshFilter = renderer.GetComponent<MeshFilter>(),
                            Renderer = renderer,
                            Parent = parent
                        });
                    }
                    else
                    {
                        var list = new List<MeshToCombine>();
                        list.Add(new MeshToCombine()
                        {
                            KeepLocalPosition = keepLocalPosition,
                            MeshFilter = renderer.GetComponent<MeshFilter>(),
                            Renderer = renderer,
                            Parent = parent
                        });
                        _combinableCache.Add(mat, list);
                    }

                    renderer.enabled = !disableRenderer;
                }
            }
        }

        /// <summary>
        /// Queues one CombineMeshes coroutine per material on the WorkerQueue singleton and hands
        /// it that material's list.
        /// </summary>
        private void CombineAndAssign()
        {
            for (int i = 0; i < _combinableCache.Count; ++i)
            {
                var mat = _combinableCache.Keys.ElementAt(i);
                SingletonMonoBehaviour<WorkerQueue>.Instance.Enqueue(CombineMeshes(_combinableCache[mat], mat));
            }
        }

        private IEnumerator CombineMeshes(List<MeshToCombine> meshes, Material mat)
        {
            // Taken once, so every batch of this material is expressed relative to this object.
            // That matches the CombinedMeshes child, which sits at this object's origin with no
            // local offset.
            var worldToLocal = transform.worldToLocalMatrix;

            var combines = new List<CombineInstance>();

            int vertCount = 0;
            for (int i = 0; i < meshes.Count; ++i)
            {
                var meshToCombine = meshes[i];
                var mesh = meshToCombine.MeshFilter.sharedMesh;
                // Entries without a mesh, or with several materials, are skipped.
                if (mesh == null || meshes[i].Renderer.sharedMaterials.Length > 1)
                {
                    continue;
                }

                // The current batch is baked before it would reach the budget. With meshes of 8000
                // vertices, the first two total 16000 and the third would make 24000, so the first
                // two are baked and the third starts a new batch.
                if (vertCount + mesh.vertexCount >= kMaxVertices)
                {
                    vertCount = 0;
                    Bake(combines, mat);
                    yield return new WaitForEndOfFrame();
                }

                var ci = new CombineInstance { mesh = mesh };
                vertCount += mesh.vertexCount;

                // Kept pieces use their own renderer matrix; the others use the parent's matrix,
                // which places the mesh at the block's origin.
                if (meshes[i].KeepLocalPosition)
                {
                    ci.transform = worldToLocal * meshes[i].Renderer.localToWorldMatrix;
                }
                else
                {
                    ci.transform = worldToLocal * meshes[i].Parent.localToWorldMatrix;
                }

                combines.Add(ci);
            }

            // Bakes the final partial batch.
            if (combines.Count > 0)
            {
                Bake(combines, mat);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Merges the batch into one new mesh with a single submesh and clears the list for the
        /// caller's next batch. It then shows the mesh on a pooled child with the given material.
        /// The mesh is owned here and is destroyed in CleanupBlockAssets.
        /// </summary>
        private void Bake(List<CombineInstance> combines, Material mat)
        {
            // The mesh uses 16-bit indices; kMaxVertices keeps each batch well under the
            // 65535-vertex limit this format allows.
            var mesh = new Mesh { indexFormat = IndexFormat.UInt16 };

            mesh.CombineMeshes(combines.ToArray(), true);

            combines.Clear();

            CombinedTransformChild combinedChild = null;
            // New children are parented under CombinedMeshes without changing their local pose, so
            // they share the space that the combine matrices target.
            if (_combinedTransformChildrenAvailable.Count == 0)
            {
                var child = new GameObject("Mesh_Active");
                combinedChild = new CombinedTransformChild
                {
                    Filter = child.AddComponent<MeshFilter>(),
                    Renderer = child.AddComponent<MeshRenderer>(),
                    Transform = child.transform
                };

                combinedChild.Transform.SetParent(_combined.transform, false);
            }
            else
            {
                var index = _combinedTransformChildrenAvailable.Count - 1;
                combinedChild = _combinedTransformChildrenAvailable[index];
                combinedChild.Transform.name = "Mesh_Active";

                _combinedTransformChildrenAvailable.RemoveAt(index);
            }

            combinedChild.Filter.sharedMesh = mesh;
            combinedChild.Renderer.sharedMaterial = mat;
            combinedChild.Renderer.enabled = true;
            _combinedTransformChildrenInUse.Add(combinedChild);
        }

        private void SpawnRandomAsset(ThemedAsset[] assetPrefabs, Vector3 localPosition, Transform parent)
        {
            if (assetPrefabs != null && assetPrefabs.Length > 0)
            {
                var assetPrefab = assetPrefabs[Random.Range(0, assetPrefabs.Length)];
                SpawnAsset(assetPrefab, localPosition, parent);
            }
            else
            {
                Debug.LogError("The assetPrefabs is not valid. Possible AssetBundle's issue.");
            }
        }

        /// <summary>
        /// Spawns from the block pool under parent, positions the asset there and records it for
        /// cleanup.
        /// </summary>
        private ThemedAsset SpawnAsset(ThemedAsset prefab, Vector3 localPosition, Transform parent)
        {
            var asset = _blockPool.Spawn(prefab, parent);

            asset.PlaceAssetAtParent(parent, localPosition);

            _spawnedAssets.Add(asset);
            return asset;
        }

        /// <summary>
        /// Each asset's OnAssetDespawned is raised before it goes back to the pool. Baked meshes
        /// are destroyed, and their children are disabled and renamed but kept for the next spawn.
        /// Clearing the cache last lets the next SpawnBlockAssets start from empty lists.
        /// </summary>
        public void CleanupBlockAssets()
        {
            foreach (var asset in _spawnedAssets)
            {
                asset.OnAssetDespawned.Invoke();
                _blockPool.Despawn(asset.transform);
            }
            _spawnedAssets.Clear();

            foreach (var combinedChild in _combinedTransformChildrenInUse)
            {
                _combinedTransformChildrenAvailable.Add(combinedChild);
                Destroy(combinedChild.Filter.sharedMesh);
                combinedChild.Renderer.enabled = false;
                combinedChild.Transform.name = "Mesh_Inactive";
            }
            _combinedTransformChildrenInUse.Clear();

            _combinableCache.Clear();
        }

        /// <summary>
        /// Created here so Bake has a parent for new children; it stays for this component's
        /// lifetime.
        /// </summary>
        private void Awake()
        {
            _combined = new GameObject("CombinedMeshes");
            _combined.transform.SetParent(transform, false);
        }

        private void Chunk_OnDespawned(Chunk chunk)
        {
            CleanupBlockAssets();
        }

        /// <summary>
        /// Must run before SpawnBlockAssets; afterwards the chunk's OnDespawned event triggers
        /// cleanup.
        /// </summary>
        public void Initialize(Chunk chunk)
        {
            _chunk = chunk;
            _chunk.OnDespawned.AddListener(Chunk_OnDespawned);
        }

        /// <summary>
        /// Editor menu action that hides the baked meshes, then enables every active MeshRenderer
        /// under this object.
        /// </summary>
        [ContextMenu("Disable mesh combination")]
        private void DisableMeshCombinationContextMenu()
        {
            foreach (var combinedChild in _combinedTransformChildrenInUse)
            {
                combinedChild.Renderer.enabled = false;
            }

            var childMeshRenderers = GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in childMeshRenderers)
            {
                meshRenderer.enabled = true;
            }
        }
    }
}
