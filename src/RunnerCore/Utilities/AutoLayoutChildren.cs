/*
 * Arranges a GameObject's children in name order. By default they are spaced evenly along a
 * direction. With BackToBack they are chained, so each one starts where the previous Chunk's exit
 * anchor ends. GetAutoLayoutRoot finds an existing layout object in the scene or creates one. Runs
 * in edit mode too.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Utilities
{
    [RequireComponent(typeof(Snappable))]
    [ExecuteInEditMode]
	public class AutoLayoutChildren : MonoBehaviour {
        public bool BackToBack;

        [SerializeField]
        private Vector3 _direction = new Vector3(1.0f, 0.0f, 0.0f);

        [SerializeField]
        private float _spacing = 30.0f;

        public void LayoutChildren()
        {
            var childTransforms = new List<Transform>();

            for (int i = 0; i < transform.childCount; ++i)
            {
                childTransforms.Add(transform.GetChild(i));
            }

            // sort transforms in alphabetical order
            childTransforms.Sort((Transform a, Transform b) =>
            {
                // String.CompareTo compares character by character, so "Chunk10" sorts before
                // "Chunk2".
                return a.name.CompareTo(b.name);
            });

            // Detaching and then reattaching each child in sorted order makes the sibling order
            // match the name order.
            transform.DetachChildren();

            Vector3 offset = Vector3.zero;
            for (int i = 0; i < childTransforms.Count; ++i)
            {
                var childTransform = childTransforms[i];
                childTransform.parent = transform;

                // Each child sits at the running offset, which then grows by its chunk's exit
                // anchor converted from cell to world units. A child without a Chunk adds nothing,
                // so the next child lands at the same spot.
                if (BackToBack)
                {
                    childTransform.localPosition = offset;

                    var chunk = childTransform.GetComponent<Chunk>();
                    if (chunk)
                    {
                        offset += WorldConstants.WorldFromCellPosition(chunk.Info.ExitAnchorOffset);
                    }
                }
                else
                {
                    // With the default spacing of 30 and direction (1, 0, 0), the third child (i =
                    // 2) sits at x = 60. The direction is not normalized, so its length scales the
                    // spacing.
                    childTransform.localPosition = new Vector3(i * _spacing * _direction.x, i * _spacing * _direction.y, i * _spacing * _direction.z);
                }
            }
        }

        public static AutoLayoutChildren GetAutoLayoutRoot()
        {
            AutoLayoutChildren layoutRoot = GameObject.FindObjectOfType<AutoLayoutChildren>();

            if(layoutRoot == null)
            {
                // Adding the component also adds the Snappable that it requires.
                GameObject layoutRootGameObject = new GameObject("_layout");              
                layoutRootGameObject.AddComponent<AutoLayoutChildren>();
                layoutRoot = layoutRootGameObject.GetComponent<AutoLayoutChildren>();
            }

            return layoutRoot;
        }
    }
}
