/*
 * Shows a running score streak as text that grows with the score, then floats upward and destroys
 * itself. Play attaches it under a parent and colors it from the streak's color config. LateUpdate
 * updates the text each frame while streaking. After Finish, it moves the object up for the finish
 * duration and then destroys it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class ScoreStreakUI : MonoBehaviour
    {
        private enum State
        {
            Streaking,
            Finishing,
            Finished
        }

        [SerializeField]
        private GameDataSystem _gameDataSystem;

        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        private float _finishMoveSpeed = 10f;

        [SerializeField]
        private float _finishDuration = 1f;

        [SerializeField]
        private float _scoreTextScaling = 0.01f;

        [SerializeField]
        private float _scoreTextMaxScale = 3f;

        /// <summary>
        /// Streaking shows the live score, Finishing floats the object up while the timer runs, and
        /// Finished destroys the object on the next LateUpdate.
        /// </summary>
        State _state;
        float _timer;

        ScoreManager.ScoreStreak _streak;

        public void Play(Transform parent, ScoreManager.ScoreStreak streak)
        {
            transform.SetParent(parent, false);
            transform.localPosition = Vector3.zero;
            _state = State.Streaking;
            _streak = streak;
            var colorConfig = _gameDataSystem.Config.GetColorConfig(streak.Color);
            _text.color = colorConfig.PrimaryColor;
        }

        public void Finish()
        {
            _state = State.Finishing;
        }

        private void LateUpdate()
        {
            if (_state == State.Streaking)
            {
                _text.SetText(_streak.Score.ToString());
                // Scale grows linearly with the score and is capped. For example, a score of 50
                // with scaling 0.01 gives 1.5, while 200 or more reaches the default cap of 3.
                _text.transform.localScale = Vector3.one * Mathf.Min(_scoreTextMaxScale, 1f + _scoreTextScaling * _streak.Score);
            }
            else if (_state == State.Finishing)
            {
                _timer += Time.deltaTime;

                if (_timer > _finishDuration)
                {
                    _state = State.Finished;
                }

                transform.position += Vector3.up * _finishMoveSpeed * Time.deltaTime;
            }
            else if (_state == State.Finished)
            {
                Destroy(gameObject);
            }
        }
    }
}
