/*
 * Wraps one StopAudioSettings in a ScriptableObject that can be created from the editor's asset
 * menu. Its Release value is clamped only through OnChanged, which the base class calls when an
 * inspector edit is detected.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Settings
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New " + MenuName + "Asset", menuName = "NORLAFEN Tools/Audio/Create " + MenuName + "Asset", order = 5550)]
    public class StopAudioSettingsAsset : AudioSettingsAsset 
	{
        private const string MenuName = "StopAudioSettingsAsset";


        [SerializeField]
		public StopAudioSettings StopAudioSettings;


        protected override void OnChanged()
        {
            base.OnChanged();
            StopAudioSettings.OnChanged();
        }


        public override void SoftReset()
        {
            StopAudioSettings.SoftReset();
        }
	}
}
