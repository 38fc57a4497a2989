/*
 * Loads the scene named Main as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NORLAFEN.Venus
{
    public class LevelDesignGameController : MonoBehaviour
    {
        void Start()
        {
            SceneManager.LoadScene("Main");
        }
    }
}
