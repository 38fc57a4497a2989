/*
 * Tracks the camera zones this object overlaps and summarizes them: the lowest height limit,
 * whether any zone stops the camera, and whether any zone is active. Zones are added on trigger
 * enter and removed on trigger exit, or when a disabled zone calls RemoveZone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Character
{
    public class CameraZoneDetector : MonoBehaviour
    {
        private List<CameraZone> _activeZones = new List<CameraZone>();

        public bool InActiveZone
        {
            get { return _activeZones.Count > 0; }
        }

        public float GetMaxCameraHeight()
        {
            // With no active zones, the result stays infinity, meaning no height limit.
            var height = Mathf.Infinity;
            foreach(var zone in _activeZones)
            {
                height = Mathf.Min(height, zone.GetMaxHeight());
            }
            return height;
        }

        public bool StopsCamera()
        {
            foreach (var zone in _activeZones)
            {
                if(zone.StopsCamera)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnTriggerEnter(Collider other)
        {
            var zone = other.GetComponent<CameraZone>();
            if(zone != null)
            {
                zone.Detector = this;
                // There is no duplicate check here; List.Remove later takes out only one
                // occurrence.
                _activeZones.Add(zone);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            var zone = other.GetComponent<CameraZone>();
            if (zone != null)
            {
                _activeZones.Remove(zone);
            }
        }

        public void RemoveZone(CameraZone zone)
        {
            _activeZones.Remove(zone);
        }
    }
}
