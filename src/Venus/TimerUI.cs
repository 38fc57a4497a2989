/*
 * Counts down every frame to the next map's unlock date from the config system, showing three
 * units: days, hours and minutes when the day component is nonzero, otherwise hours, minutes and
 * seconds. The end date is read on enable and replaced whenever the config system reports an
 * update while enabled.
 */
using System;
using UnityEngine;
using TMPro;

namespace NORLAFEN.Venus
{
    public class TimerUI : MonoBehaviour
    {
        [Header("Systems")]
        [SerializeField] ConfigSystem _system = default;

        [Header("UI Elements")]
        [SerializeField] TextMeshProUGUI _timerLabel = default;

        private DateTime _endTime;
        private TimeSpan _timer;

        private string _firstValue = string.Empty;
        private string _firstSymbol = string.Empty;

        private string _secondValue = string.Empty;
        private string _secondSymbol = string.Empty;

        private string _thirdValue = string.Empty;
        private string _thirdSymbol = string.Empty;

        protected void OnEnable()
        {
            _system.OnConfigUpdated += OnConfigDataUpdate;
            _endTime = _system.Config.UnlockNextMap.Date;
        }

        protected void OnDisable()
        {
            _system.OnConfigUpdated -= OnConfigDataUpdate;
        }

        protected void Update()
        {
            // Measured against local time from DateTime.Now.
            _timer = _endTime.Subtract(System.DateTime.Now);

            // With 1 day 3 hours 20 minutes 5 seconds left the label reads "1d 3h 20m"; with 2
            // hours 5 minutes 9 seconds it reads "2h 5m 9s".
            if (_timer.Days != 0)
            {
                _firstValue = _timer.Days.ToString();
                _firstSymbol = "d";
                _secondValue = _timer.Hours.ToString();
                _secondSymbol = "h";
                _thirdValue = _timer.Minutes.ToString();
                _thirdSymbol = "m";
            }
            else
            {
                _firstValue = _timer.Hours.ToString();
                _firstSymbol = "h";
                _secondValue = _timer.Minutes.ToString();
                _secondSymbol = "m";
                _thirdValue = _timer.Seconds.ToString();
                _thirdSymbol = "s";
            }

            _timerLabel.text = string.Format("{0}{1} {2}{3} {4}{5}", _firstValue, _firstSymbol, _secondValue, _secondSymbol, _thirdValue, _thirdSymbol);
        }
        
        private void OnConfigDataUpdate(ConfigSystemData data)
        {
            _endTime = data.UnlockNextMap.Date;
        }
    }
}
