/*
 * Owns one rainbow overlay, created from the prefab on the first slide-in and kept across scene
 * loads. SlideIn passes its callback to the overlay, and SlideOut does nothing if no overlay
 * exists yet.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{

    [CreateAssetMenu(menuName = "Venus/Systems/RainbowWipeSystem")]
    public class RainbowWipeSystem : NORLAFEN.Common.ScriptableObjectSystem
    {
        [SerializeField] private RainbowOverlayUI _rainbowOverlayPrefab = null;

        private RainbowOverlayUI _rainbowOverlayInstance = null;

        public void SlideIn(Action OnScreenCovered)
        {
            ValidateOverlayInstance();
            _rainbowOverlayInstance.SlideInFromTop(OnScreenCovered);
        }

        public void SlideOut()
        {
            if (_rainbowOverlayInstance != null)
            {
                _rainbowOverlayInstance.SlideOutToBottom();
            }
        }

        private void ValidateOverlayInstance()
        {
            // Unity's null check also treats a destroyed overlay as null, so a new one is made in
            // that case.
            if (_rainbowOverlayInstance == null)
            {
                _rainbowOverlayInstance = GameObject.Instantiate(_rainbowOverlayPrefab);
                GameObject.DontDestroyOnLoad(_rainbowOverlayInstance);
            }
        }
    }
}
