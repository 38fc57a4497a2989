/*
 * Chooses which intro storyboard to spawn when this run state is entered, and reports through a
 * shared bool when the player has finished it. Entry clears the bool. It then spawns either the
 * map intro, when the map system says it has not been watched, or the run intro. The spawned
 * StoryboardHelper's DidWatchIntro event is wired to a callback that marks the map intro as seen
 * and sets the bool back to true.
 */
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RunStateIntroSelection : StateBehaviour
    {
        [SerializeField]
        private MapSystem _mapSystem;
        
        [SerializeField]
        private BoolVariable _didWatchIntro;

        [SerializeField]
        private GameObject _mapIntroPrefab;

        [SerializeField]
        private GameObject _runIntroPrefab;

        public override void StateEntry()
        {
            base.StateEntry();

            // If we don't have the prefabs ready. 
            if (_mapIntroPrefab == null || _runIntroPrefab == null)
            {
                // If either prefab is unassigned, no intro is spawned and the flag is set at once,
                // so nothing waits on a storyboard.
                _didWatchIntro.Value = true;
                return;
            }

            _didWatchIntro.Value = false;

            if (!_mapSystem.DidWatchIntro)
            {
                GameObject budsIntro = GameObject.Instantiate(_mapIntroPrefab);
                StoryboardHelper helper = budsIntro.GetComponent<StoryboardHelper>();
                helper.DidWatchIntro.AddListener(DidWatchIntro);
            }
            else
            {
                GameObject budsIntro = GameObject.Instantiate(_runIntroPrefab);
                StoryboardHelper helper = budsIntro.GetComponent<StoryboardHelper>();
                helper.DidWatchIntro.AddListener(DidWatchIntro);
            }
        }

        void DidWatchIntro()
        {
            if (!_mapSystem.DidWatchIntro)
            {
                _mapSystem.DidWatchIntro = true;
            }
            _didWatchIntro.Value = true;
        }
    }
}
