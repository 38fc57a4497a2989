/*
 * Wraps one PlayAudioSettings in a ScriptableObject. Every validation first runs the base change
 * check and event, then clamps the wrapped settings regardless of GUI.changed. The factory returns
 * a new in-memory instance that is not saved as an asset.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Settings
{
    [System.Serializable]
    public class PlayAudioSettingsAsset : AudioSettingsAsset
    {
        [SerializeField]
        public PlayAudioSettings PlayAudioSettings;


        public static PlayAudioSettingsAsset CreateAudioPlayableSettingsAsset()
        {
            PlayAudioSettingsAsset settingsAsset = PlayAudioSettingsAsset.CreateInstance<PlayAudioSettingsAsset>();

            return settingsAsset;
        }


        protected override void OnValidate()
        {
            base.OnValidate();
            PlayAudioSettings.OnChanged();
        }


        public override void SoftReset()
        {
            PlayAudioSettings.SoftReset();
        }
    }
}
