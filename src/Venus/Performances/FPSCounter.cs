/*
 * Measures frame rate on unscaled time and draws the readings as an on-screen button; clicking the
 * button restarts the measurement. Update accumulates time and frames, updates the current FPS,
 * and updates min, max and average only after a start-up delay. It also recomputes the box and
 * button rectangles for the chosen position from the current screen size. OnGUI draws from those
 * cached values. Awake destroys the component as soon as it wakes.
 */
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    public class FPSCounter : MonoBehaviour
    {
        static FPSCounter _instance;
        
        /// <summary>
        /// Time since start or the last Reset, compared against the start-up delay.
        /// </summary>
        float _currentTime;

        /// <summary>
        /// _totalTime and _totalFrames include the delay period, so the average covers every frame
        /// since start or Reset.
        /// </summary>
        float _totalTime;

        int _halfScreenHeight,
            _halfScreenWidth,
            _screenHeight,
            _screenWidth,
            _totalFrames;

        GUIStyle _labelStyle;
        Rect _boxRect, _buttonRect;

        [Header("GUI Settings")]
        [SerializeField] BoxPosition _guiPosition = BoxPosition.UpperLeft;
        [SerializeField] Color _labelColor = Color.red;
        [SerializeField] int _labelFontSize = 35;
        [Header("FPS Counter Settings")]
        [SerializeField] float _delayBeforeStartingInSecs = 5f;


        public FPSCounter()
        {
            MaxFps = 0f;
            Fps = 0f;
        }
        /// <summary>
        /// Reads and writes Unity's useGUILayout flag rather than a field of its own.
        /// </summary>
        public bool ShowFpsCounter
        {
            get
            {
                return useGUILayout;
            }
            set
            {
                useGUILayout = value;
            }
        }

        public float AverageFps { get; private set; }
        public float Fps { get; private set; }
        public float MinFps { get; private set; }
        public float MaxFps { get; private set; }

        private void Awake()
        {
            // This is a dev tool, DO NOT incorporate this into the final build. 
            Object.Destroy(this);
        }

        private void Update()
        {
            _totalTime += Time.unscaledDeltaTime;
            _totalFrames++;
            _currentTime += Time.unscaledDeltaTime;
            // Instantaneous rate from one frame: a delta of 0.016 s gives 62.5.
            Fps = 1.0f / Time.unscaledDeltaTime;

            if (_currentTime >= _delayBeforeStartingInSecs)
            {
                MinFps = Mathf.Min(Fps, MinFps);
                MaxFps = Mathf.Max(Fps, MaxFps);
                // For example, 300 frames over 5 s gives an average of 60.
                AverageFps = _totalFrames / _totalTime;
            }

            // Screen size is read every frame, so the rectangles follow resolution or orientation
            // changes.
            _halfScreenHeight = Screen.height / 2;
            _halfScreenWidth = Screen.width / 2;
            _screenHeight = Screen.height;
            _screenWidth = Screen.width;

            // The box is always 170 by 170 and the button 160 by 170, placed 5 to 10 pixels in
            // from the edges or centered on an axis.
            switch (_guiPosition)
            {
                case BoxPosition.BottomCenter:
                    _boxRect = new Rect(_halfScreenWidth - 85, _screenHeight - 170 - 5, 170, 170);
                    _buttonRect = new Rect(_halfScreenWidth - 80, _screenHeight - 160 - 10, 160, 170);
                    break;
                case BoxPosition.BottomLeft:
                    _boxRect = new Rect(_screenWidth - 170 - 10, _screenHeight - 170 - 5, 170, 170);
                    _buttonRect = new Rect(_screenWidth - 160 - 10, _screenHeight - 160 - 10, 160, 170);
                    break;
                case BoxPosition.BottomRight:
                    _boxRect = new Rect(5, _screenHeight - 170 - 5, 170, 170);
                    _buttonRect = new Rect(10, _screenHeight - 160 - 10, 160, 170);
                    break;
                case BoxPosition.MiddleCenter:
                    _boxRect = new Rect(_halfScreenWidth - 85, _halfScreenHeight - 85, 170, 170);
                    _buttonRect = new Rect(_halfScreenWidth - 80, _halfScreenHeight - 85, 160, 170);
                    break;
                case BoxPosition.MiddleLeft:
                    _boxRect = new Rect(_screenWidth - 170 - 10, _halfScreenHeight - 85, 170, 170);
                    _buttonRect = new Rect(_screenWidth - 160 - 10, _halfScreenHeight - 85, 160, 170);
                    break;
                case BoxPosition.MiddleRight:
                    _boxRect = new Rect(5, _halfScreenHeight - 85, 170, 170);
                    _buttonRect = new Rect(10, _halfScreenHeight - 85, 160, 170);
                    break;
                case BoxPosition.UpperCenter:
                    _boxRect = new Rect(_halfScreenWidth - 85, 5, 170, 170);
                    _buttonRect = new Rect(_halfScreenWidth - 80, 10, 160, 170);
                    break;
                case BoxPosition.UpperLeft:
                    _boxRect = new Rect(_screenWidth - 170 - 10, 5, 170, 170);
                    _buttonRect = new Rect(_screenWidth - 160 - 10, 10, 160, 170);
                    break;
                case BoxPosition.UpperRight:
                    _boxRect = new Rect(5, 5, 170, 170);
                    _buttonRect = new Rect(10, 10, 160, 170);
                    break;
            }
        }

        private void OnGUI()
        {
            // The style is created lazily here, because GUI.skin can only be read inside OnGUI.
            if (_labelStyle == null)
            {
                _labelStyle = new GUIStyle(GUI.skin.label)
                {
                    normal =
                    {
                        textColor = _labelColor
                    },
                    fontSize = _labelFontSize,
                    fontStyle = FontStyle.Bold
                };
            }
            
            GUI.Box(_boxRect, string.Empty);
            if (GUI.Button(_buttonRect, 
                $"FPS: {Fps.ToString("N1")}" +
                $"\nMin: {MinFps.ToString("N1")}" +
                $"\nMax: {MaxFps.ToString("N1")}" +
                $"\nAvg: {AverageFps.ToString("N1")}", 
                _labelStyle))
                Reset();
        }

        /// <summary>
        /// Restarts the start-up delay and all totals. MinFps is seeded from
        /// Application.targetFrameRate so that later frames can lower it, and -1 marks the other
        /// readings as not yet measured.
        /// </summary>
        public void Reset()
        {
            _currentTime = 0f;
            Fps = -1f;
            MaxFps = -1f;
            MinFps = (float)Application.targetFrameRate;
            AverageFps = -1f;
            _totalTime = 0f;
            _totalFrames = 0;

            Debug.Log("FPS counter was resetted");
        }

        /// <summary>
        /// Reports false whenever no instance is stored, and setting it then does nothing.
        /// </summary>
        public static bool Enabled
        {
            set
            {
                if (_instance != null)
                {
                    _instance.enabled = value;
                }
            }
            get
            {
                return _instance != null ? _instance.enabled : false;
            }
        }

        private enum BoxPosition
        {
            BottomCenter,
            BottomLeft,
            BottomRight,
            MiddleCenter,
            MiddleLeft,
            MiddleRight,
            UpperCenter,
            UpperLeft,
            UpperRight
        }
    }
}
