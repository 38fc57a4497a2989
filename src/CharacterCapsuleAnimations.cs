/*
 * Halves the object's local height and lowers it half a unit for a roll, then restores the default
 * local pose when the roll finishes.
 */
using UnityEngine;

public class CharacterCapsuleAnimations : MonoBehaviour
{

    public void Event_StartRoll()
    {
        transform.localPosition = new Vector3(0, -0.5f, 0);
        transform.localScale = new Vector3(1, 0.5f, 1);
    }

    public void Event_FinishRoll()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localScale = Vector3.one;
    }
}
