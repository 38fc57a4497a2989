/*
 * Shows one model per color, activating only the entries whose color matches the entity's new
 * color. Every model starts hidden in Awake until the first color change. GetGameObjectForColor
 * exposes the model for a color.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    [RequireComponent(typeof(ColoredEntity))]
    public class PointPickupRenderer : MonoBehaviour, IColoredGameObjectProvider
    {
        [System.Serializable]
        private class ColorModels
        {
            public ColorType Color;
            public GameObject Model;
		}

        [SerializeField] private ColorModels[] _models;

        ColoredEntity _coloredEntity;

        private void Awake()
        {
            _coloredEntity = GetComponent<ColoredEntity>();
            _coloredEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);

            foreach (var entry in _models)
            {
                entry.Model.SetActive(false);
            }
        }

        private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
        {
            foreach(var entry in _models)
            {
                // With duplicate colors, every matching model is shown. A color with no entry
                // hides them all.
                entry.Model.SetActive(entry.Color == args.NewColor);
			}
        }

        public GameObject GetGameObjectForColor(ColorType color)
        {
            foreach(var entry in _models)
            {
                // Returns the first matching model, or null.
                if (entry.Color == color)
                {
                    return entry.Model;
                }
            }

            return null;
        }
	}
}
