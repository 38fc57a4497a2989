/*
 * ScriptableObject base for audio settings assets that exposes an OnValidated event. When an
 * inspector edit triggers validation, it raises OnValidated with itself and then calls the
 * OnChanged hook for subclasses.
 */
using NORLAFEN.Components.Utilities.AssetValidation;
using UnityEngine;

namespace NORLAFEN.Components.Audio.Settings
{
    [System.Serializable]
    public abstract class AudioSettingsAsset : ScriptableObject, IAsset
    {
        #region Events
        [HideInInspector]
        private AssetEvent _onValidated = new AssetEvent();
        public AssetEvent OnValidated
        {
            get
            {
                return _onValidated;
            }
        }
        #endregion

        public abstract void SoftReset();


        protected virtual void OnValidate()
        {
            // Only validations during which the GUI reported a change raise the event and
            // OnChanged.
            if(GUI.changed)
            {
                OnValidated.Invoke(this);
                OnChanged();
            }
        }

        protected virtual void OnChanged()
        {
        }
    }
}
