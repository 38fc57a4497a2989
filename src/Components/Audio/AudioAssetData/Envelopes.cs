using NORLAFEN.Components.Audio.Validators;
using NORLAFEN.Components.Base.Interfaces;
using NORLAFEN.Components.Utilities.Attributes;
using NORLAFEN.Components.Utilities.Exceptions;
using UnityEngine;

namespace NORLAFEN.Components.Audio.AudioAssetData
{
    [System.Serializable]
    public class Envelope
    {
        [Tooltip("Determines over how much time" +
                 " will property value change from 0% to 100% as audibility begins")]
        [SerializeField]
        float _attack;

        [Tooltip("Determines over how much time" +
                 " will property value stay at 100%")]
        [SerializeField]
        float _hold;

		[Tooltip("Determines over how much time" +
                 " will property change from 100% to 0% as sound ends.")]
        [SerializeField]
        float _decay;

        [Tooltip("The minimum allowed value")]
        [SerializeField]
        float _minValue = -1.0f;

        [Tooltip("The maximum allowed value")]
        [InspectorReadOnly]
        [SerializeField]
        float _maxValue = -1.0f;

        [Tooltip("Attack + Hold + Decay. " +
                 "This subcalculation is NOT used directly.")]
		[InspectorReadOnly]
        [SerializeField]
        float _duration = -1.0f;

        public Envelope() { }

        public float MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    RefreshDuration();
                }
            }
        }

        public float MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    RefreshDuration();
                }
            }
        }

        public float Attack
        {
            get { return _attack; }
            set
            {
                if (_attack != value)
                {
                    _attack = value;
                    RefreshDuration();
                }
            }
        }

        public float Hold
        {
            get { return _hold; }
            set
            {
                if (_hold != value)
                {
                    _hold = value;
                    RefreshDuration();
                }
            }
        }

        public float Decay
        {
            get { return _decay; }
            set
            {
                if (_decay != value)
                {
                    _decay = value;
                    RefreshDuration();
                }
            }
        }

        public float Duration { get { return _duration; } }

        public void OnChanged(float duration,
                              float attackMin,
                              float holdMin,
                              float decayMin)
        {
            RefreshDuration();
            Hold = Mathf.Clamp(Hold, holdMin, GetMaxHold(duration));
            Decay = Mathf.Clamp(Decay, decayMin, GetMaxDecay(duration));
            Attack = Mathf.Clamp(Attack, attackMin, GetMaxAttack(duration));
        }

        public float GetMaxHold(float duration)
        {
            return (duration - Attack - Decay);
        }

        public float GetMaxAttack(float duration)
        {
            return (duration - Hold - Decay);
        }

        public float GetMaxDecay(float duration)
        {
            return (duration - Hold - Attack);
        }

        public EnvelopState GetState(float time)
        {
            if (time <= Attack && Attack > 0.0f)
            {
                return EnvelopState.Attack;
            }
            if (time <= Attack + Hold)
            {
                return EnvelopState.Hold;
            }
            return EnvelopState.Decay;
        }

        public float GetStatePercentage(float time)
        {
            float lowerBound = GetStateRangeLowerBound(time);
            float upperBound = GetStateRangeUpperBound(time);
            float lowerBoundedTime = (time - lowerBound);
            float lowerBoundedRange = upperBound - lowerBound;

            if (lowerBoundedRange > 0.0f)
            {
                return lowerBoundedTime / lowerBoundedRange;
            }
            return 1.0f;
        }

        private float GetStateRangeLowerBound(float time)
        {
            float lowerBound = -1.0f;
            switch (GetState(time))
            {
                case EnvelopState.Attack:
                    lowerBound = 0.0f;
                    break;
                case EnvelopState.Hold:
                    lowerBound = Attack;
                    break;
                case EnvelopState.Decay:
                    lowerBound = Attack + Hold;
                    break;
                default:
                    SwitchDefaultException.Throw(GetState(time));
                    break;
            }
            return lowerBound;
        }

        private float GetStateRangeUpperBound(float time)
        {
            float upperBound = -1.0f;
            switch (GetState(time))
            {
                case EnvelopState.Attack:
                    upperBound = Attack;
                    break;
                case EnvelopState.Hold:
                    upperBound = Attack + Hold;
                    break;
                case EnvelopState.Decay:
                    upperBound = Attack + Hold + Decay;
                    break;
                default:
                    SwitchDefaultException.Throw(GetState(time));
                    break;
            }
            return upperBound;
        }

        private void RefreshDuration()
        {
            _duration = (Attack + Hold + Decay);
        }
    }
}

namespace NORLAFEN.Components.Audio.AudioAssetData
{
    [System.Serializable]
    public class Envelopes : IChangeable
    {
        [SerializeField]
        bool _isEnabled = true;
        [Tooltip("The loudness of the audible content during playback.")]
        [SerializeField]
        public Envelope Volume;
        [Tooltip("The frequency of the audible content during playback.")]
        [SerializeField]
        public Envelope Pitch;

        readonly PitchAttackValidator _pitchAttackValidator;

        bool _pitchAttackInInvalidRange = true;

        public Envelopes()
        {
            _isEnabled = true;
            Volume = new Envelope();
            Pitch = new Envelope();
            _pitchAttackValidator = new PitchAttackValidator();
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        public void OnChanged()
        {
            bool isValid = _pitchAttackValidator.IsValid(Pitch);
            if (isValid)
            {
                _pitchAttackInInvalidRange = false;
            }
            else if (UnityEngine.GUI.changed && !_pitchAttackInInvalidRange)
            {
                DisplayDialog_Editor();

                _pitchAttackInInvalidRange = true;
            }
        }

        private void DisplayDialog_Editor()
        {
#if UNITY_EDITOR
            UnityEditor.AssetDatabase.StartAssetEditing();
            string title = this.GetType().Name + " | Invalid Configuration";
            string message = "" +
                "PitchEnvelope.Attack time cannot exceed 50% of the sound's duration." +
                " Reducing to 50%.";
            UnityEditor.EditorUtility.DisplayDialog(title, message, "Okay");
            UnityEditor.AssetDatabase.StopAssetEditing();
#endif
        }   
    }
}
