/*
 * Snapshot classes used by StateSwitcher. ObjectState<T> holds a target and a flag telling whether
 * Save has run. BaseState records a GameObject's active flag plus sub-states for either its
 * RectTransform or its plain Transform, and for its UI Image. Each sub-state copies values on Save
 * and writes them back on Apply. Before every Save or Apply, BaseState re-checks which components
 * the GameObject has now, creating fresh sub-states for new or replaced components and dropping
 * those that are gone.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// Base Save only sets _saved and base Apply does nothing; subclasses call the base and then
    /// copy their own fields.
    /// </summary>
    internal abstract class ObjectState<T> where T : UnityEngine.Object
    {
        [SerializeField]
        protected T _target;
        [SerializeField]
        protected bool _saved;

        public T Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public bool Saved
        {
            get { return _saved; }
        }

        public virtual void Save()
        {
            _saved = true;
        }

        public virtual void Apply()
        {
        }
    }

    [Serializable]
    internal class BaseState : ObjectState<GameObject>
    {
        [SerializeField]
        private string _stateID;
        [SerializeField]
        private bool _activeSelf;

        [SerializeField]
        private TransformState _transformState;
        [SerializeField]
        private RectTransformState _rectTransformState;
        [SerializeField]
        private ImageState _imageState;

        public BaseState(string stateID, GameObject target)
        {
            _stateID = stateID;
            _target = target;

            _transformState = new TransformState();
            _rectTransformState = new RectTransformState();
            _imageState = new ImageState();
        }

        public string StateID
        {
            get { return _stateID; }
        }

        /// <summary>
        /// Validation runs first so each sub-state points at a component the GameObject has now;
        /// SaveState then skips any sub-state set to null.
        /// </summary>
        public override void Save()
        {
            base.Save();
            ValidateSavedStates();
            _activeSelf = _target.activeSelf;
            SaveState(_transformState);
            SaveState(_rectTransformState);
            SaveState(_imageState);
        }

        private void SaveState<T>(ObjectState<T> objectState) where T : UnityEngine.Object
        {
            if (objectState != null && objectState.Target != null)
            {
                objectState.Save();
            }
        }

        /// <summary>
        /// Validation here can also replace a sub-state with a new one whose Saved is false.
        /// ApplyState skips it, so, e.g., an Image added after the last save keeps its current
        /// look.
        /// </summary>
        public override void Apply()
        {
            base.Apply();
            ValidateSavedStates();
            _target.SetActive(_activeSelf);
            ApplyState(_transformState);
            ApplyState(_rectTransformState);
            ApplyState(_imageState);
        }

        private void ApplyState<T>(ObjectState<T> objectState) where T : UnityEngine.Object
        {
            if (objectState != null && objectState.Target != null && objectState.Saved)
                objectState.Apply();
        }

        private void ValidateSavedStates()
        {
            ValidateTransformStates();
            // If the GameObject has no Image, _imageState becomes null and is skipped in both Save
            // and Apply.
            CheckForState<ImageState, UnityEngine.UI.Image>(ref _imageState, _target.GetComponent<UnityEngine.UI.Image>());
        }

        private void ValidateTransformStates()
        {
            // RectTransform derives from Transform, so GetComponent<Transform> would return the
            // same component. Checking RectTransform first and dropping _transformState keeps one
            // transform from being recorded twice.
            CheckForState<RectTransformState, RectTransform>(ref _rectTransformState, _target.GetComponent<RectTransform>());
            if (_rectTransformState != null && _rectTransformState.Target != null)
                _transformState = null;
            else
                CheckForState<TransformState, Transform>(ref _transformState, _target.GetComponent<Transform>());
        }

        /// <summary>
        /// A missing component nulls the snapshot. An existing snapshot survives only if it targets
        /// the same instance, compared by GetInstanceID; otherwise a new, unsaved one replaces it.
        /// </summary>
        private void CheckForState<T, U>(ref T savedTarget, U target) where T : ObjectState<U>, new() where U : UnityEngine.Object
        {
            if (target == null)
            {
                savedTarget = null;
                return;
            }

            if (savedTarget == null || savedTarget.Target == null || savedTarget.Target.GetInstanceID() != target.GetInstanceID())
            {
                savedTarget = new T();
                savedTarget.Target = target;
            }
        }
    }

    [Serializable]
    internal class TransformState : ObjectState<Transform>
    {
        [SerializeField]
        private Vector3 _savedPosition;
        [SerializeField]
        private Quaternion _savedRotation;
        [SerializeField]
        private Vector3 _savedScale;

        public override void Save()
        {
            base.Save();
            _savedPosition = _target.localPosition;
            _savedRotation = _target.localRotation;
            _savedScale = _target.localScale;
        }

        public override void Apply()
        {
            base.Apply();
            _target.localPosition = _savedPosition;
            _target.localRotation = _savedRotation;
            _target.localScale = _savedScale;
        }
    }

    [Serializable]
    internal class RectTransformState : ObjectState<RectTransform>
    {
        [SerializeField]
        private Vector2 _savedAnchorMin;
        [SerializeField]
        private Vector2 _savedAnchorMax;

        [SerializeField]
        private Vector3 _savedAnchored3DPosition;
        [SerializeField]
        private Vector2 _savedSizeDelta;
        [SerializeField]
        private Vector2 _savedPivot;

        [SerializeField]
        private Quaternion _savedLocalRotation;
        [SerializeField]
        private Vector3 _savedLocalScale;
        [SerializeField]
        private int _savedSiblingIndex;

        public override void Save()
        {
            base.Save();
            _savedAnchorMin = _target.anchorMin;
            _savedAnchorMax = _target.anchorMax;

            // anchoredPosition3D also records the z offset, which anchoredPosition alone would
            // drop.
            _savedAnchored3DPosition = _target.anchoredPosition3D;
            _savedSizeDelta = _target.sizeDelta;
            _savedPivot = _target.pivot;

            _savedLocalRotation = _target.localRotation;
            _savedLocalScale = _target.localScale;
            // Restoring the sibling index moves this object among its siblings, which also shifts
            // the indices of the others.
            _savedSiblingIndex = _target.GetSiblingIndex();
        }

        public override void Apply()
        {
            base.Apply();
            _target.anchorMin = _savedAnchorMin;
            _target.anchorMax = _savedAnchorMax;

            _target.anchoredPosition3D = _savedAnchored3DPosition;
            _target.sizeDelta = _savedSizeDelta;
            _target.pivot = _savedPivot;

            _target.localRotation = _savedLocalRotation;
            _target.localScale = _savedLocalScale;
            _target.SetSiblingIndex(_savedSiblingIndex);
        }
    }

    [Serializable]
    internal class ImageState : ObjectState<UnityEngine.UI.Image>
    {
        [SerializeField]
        private Color _savedColor;
        /// <summary>
        /// Only the Sprite reference is stored, so changes to that Sprite asset show up when the
        /// state is applied.
        /// </summary>
        [SerializeField]
        private Sprite _savedSprite;

        public override void Save()
        {
            base.Save();
            _savedColor = _target.color;
            _savedSprite = _target.sprite;
        }

        public override void Apply()
        {
            base.Apply();
            _target.color = _savedColor;
            _target.sprite = _savedSprite;
        }
    }
}
