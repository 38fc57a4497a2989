/*
 * Tracks a run's score through two timed mechanics. A streak collects points until it times out,
 * and a hoop colour doubles points of a compatible colour until its own timer expires. AddScore
 * feeds the streak, and only FinishStreak moves the streak total into the shared score.
 * UpdateState and UpdateHoop advance their timers by Time.deltaTime, so each must be called once
 * per frame. PrepareForRun resets the score, hoop and multiplier at the start of a run.
 */
using System;
using System.Linq;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [Serializable]
    public class ScoreManager
    {
        public class ScoreStreak
        {
            public ColorType Color;
            public int Score;
            public float Timer;
        }

        public NORLAFEN.Common.FloatReference BaseMultipier = new NORLAFEN.Common.FloatReference();

        [SerializeField]
        NORLAFEN.Common.IntReference _currentScore;

        public UnityEventColorType OnHoopColorChanged = new UnityEventColorType();
        public Action<ScoreStreak> OnStreakFinished = _ => {};
        public Action<ScoreStreak> OnStreakStarted = _ => {};

        private ScoreStreak _currentStreak = new ScoreStreak();
        private bool _inStreak;
        private ColorType _hoopColor;
        private float _hoopTimer;

        /// <summary>
        /// Setting the colour, even to the same value, restarts the hoop timer and raises
        /// OnHoopColorChanged.
        /// </summary>
        public ColorType HoopColor
        {
            get => _hoopColor;
            set
            {
                _hoopTimer = 0;
                _hoopColor = value;
                OnHoopColorChanged.Invoke(_hoopColor);
            }
        }

        public float HoopTimer => _hoopTimer;

        public void PrepareForRun(int score, float baseMultiplier)
        {
            _currentScore.Value = score;
            HoopColor = ColorType.None;
            BaseMultipier.Value = baseMultiplier;
        }

        /// <summary>
        /// A compatible colour only restarts the hoop timer, and nothing happens while no hoop is
        /// active.
        /// </summary>
        public void AttemptExtendHoopWithColor(ColorType color)
        {
            if (_hoopColor != ColorType.None)
            {
                if (ColorUtils.IsCompatibleColor(color, _hoopColor))
                {
                    _hoopTimer = 0;
                }
            }
        }

        public void AddRawScore(int scoreAddition)
        {
            // The total never drops below 0: 50 plus -80 stores 0.
            _currentScore.Value = Mathf.Max(0, _currentScore.Value + scoreAddition);
        }

        /// <summary>
        /// Example: a score of 10 under a compatible hoop becomes 20, and with a base multiplier of
        /// 1.5 it adds 30 to the streak; the hoop timer also restarts.
        /// </summary>
        public void AddScore(int score, ColorType color)
        {
            if(_hoopColor != ColorType.None && ColorUtils.IsCompatibleColor(_hoopColor, color))
            {
                score *= 2;
                _hoopTimer = 0;
            }

            // The first score after a finish starts a new streak from 0 and raises
            // OnStreakStarted.
            if(!_inStreak)
            {
                _inStreak = true;
                _currentStreak.Score = 0;
                OnStreakStarted(_currentStreak);
            }
            else if(!ColorUtils.IsCompatibleColor(color, _currentStreak.Color))
            {
            }

            _currentStreak.Score += Mathf.RoundToInt(score * BaseMultipier);
            // Each score restarts the streak timer, so a streak lasts until streakDuration passes
            // with no new score.
            _currentStreak.Timer = 0;
        }

        public void FinishStreak()
        {
            if(!_inStreak)
            {
                return;
            }

            _inStreak = false;

            // This is the only place where the streak total reaches _currentScore.
            AddRawScore(_currentStreak.Score);

            OnStreakFinished(_currentStreak);

            // Reset after the listeners run, so OnStreakFinished still sees the final total.
            _currentStreak.Score = 0;
            _currentStreak.Color = ColorType.None;
        }

        public void UpdateState(float streakDuration)
        {
            if(_inStreak)
            {
                _currentStreak.Timer += Time.deltaTime;

                if(_currentStreak.Timer > streakDuration)
                {
                    FinishStreak();
                }
            }
        }

        public void UpdateHoop(float hoopDuration)
        {
            if(_hoopColor != ColorType.None)
            {
                _hoopTimer += Time.deltaTime;

                // Expiry clears the hoop through the HoopColor setter, which raises
                // OnHoopColorChanged with None.
                if(_hoopTimer > hoopDuration)
                {
                    HoopColor = ColorType.None;
                }
            }
        }
    }
}
