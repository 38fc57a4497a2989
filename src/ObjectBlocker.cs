using NORLAFEN.Venus.Performances;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component runs no logic of its own.
/// </summary>
public class ObjectBlocker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
