/*
 * Instantiates the serialized model prefab under the model root, or under this transform when no
 * root is set. It zeroes the instance's local position and rotation and caches the Animator on the
 * instance's root object. Model and ModelAnimator stay null when no prefab is set, and
 * ModelAnimator is also null when the instance root has no Animator.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EntityGraphicsController : MonoBehaviour
    {
        [SerializeField] private GameObject _modelPrefab;
        [SerializeField] private Transform _modelRoot;
        private GameObject _modelInstance;
        private Animator _animator;

        public GameObject Model => _modelInstance;
        public GameObject ModelPrefab => _modelPrefab;
        public Animator ModelAnimator => _animator;

        void Awake()
        {
            if (_modelPrefab != null)
            {
                _modelInstance = GameObject.Instantiate(_modelPrefab, _modelRoot == null ? transform : _modelRoot);
                _modelInstance.transform.localPosition = Vector3.zero;
                _modelInstance.transform.localRotation = Quaternion.identity;
                _animator = _modelInstance.GetComponent<Animator>();
            }
        }
    }
}
