/*
 * Flips a chunk or section across x, either by chance or by copying the nearest MirrorRandomizer
 * above it. A flip notifies the IMirrorableCallback components on this object and on each direct
 * child, and reflects each child's local x.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class MirrorRandomizer : ChunkRandomizer
    {
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float _mirrorProbability = 0.5f;

        [SerializeField]
        private bool _inheritParentMirroring = true;

        private bool _mirrored = false;

        private List<IMirrorableCallback> _mirrorableCache = new List<IMirrorableCallback>();

        public override void ApplyRandomizer(NorlafenRandom random)
        {
            bool property;
            // GetComponentInParent on the parent starts at the parent itself, so this finds the
            // closest ancestor randomizer and reads its current state. That ancestor must be
            // applied first for this one to match it.
            if (_inheritParentMirroring && transform.parent != null)
            {
                var parentRandomizer = transform.parent.GetComponentInParent<MirrorRandomizer>();
                // In quick play the Section may not be a child of Chunk
                property = (parentRandomizer != null) ? parentRandomizer._mirrored : false;
            }
            else
            {
                property = random.Value() <= _mirrorProbability;
            }

            // The state toggles only when the outcome differs, so applying the same outcome again
            // leaves the layout unchanged.
            if (_mirrored == property)
            {
                return;
            }

            _mirrored = !_mirrored;

            // Mirror the chunk itself
            GetComponents(_mirrorableCache);
            foreach (var mirrorable in _mirrorableCache)
            {
                mirrorable.MirrorCallback();
            }

            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                var mirrorableWidth = child.GetComponent<ICellMirrorable>();
                var width = 1;
                if (mirrorableWidth != null)
                {
                    width = mirrorableWidth.MirrorCellWidth;
                }

                child.GetComponents(_mirrorableCache);
                foreach (var mirrorable in _mirrorableCache)
                {
                    mirrorable.MirrorCallback();
                }

                var localPosition = child.localPosition;
                // A width of 1 simply negates x; with width 2, x 3 becomes -3 - 3 = -6.
                localPosition.x = -localPosition.x - (width - 1) * 3.0f;
                child.localPosition = localPosition;
            }
        }
    }
}
