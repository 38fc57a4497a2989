/*
 * Each frame, sets the model's local z to this obstacle's world z minus the character's world z.
 * An obstacle at 100 with the character at 60 gives 40, and the offset shrinks to 0 as the
 * character reaches it.
 */
using UnityEngine;


namespace NORLAFEN.Venus
{
    public class MovingBlockObstacle : MonoBehaviour
    {
        [SerializeField]
        Transform _model;

        [SerializeField]
        MainCharacterSystem _mainCharacter;

        // Update is called once per frame
        void Update()
        {
            var characterPosition = _mainCharacter.MainCharacter.transform.position;
            var moveModelBy = transform.position.z - characterPosition.z;
            _model.localPosition = new Vector3(0f, 0f, moveModelBy);
        }
    }
}
