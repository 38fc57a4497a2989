/*
 * Gives each sibling component that accepts a color group a random group from the serialized list.
 * Each component draws separately, so two components on one object can end up with different
 * groups.
 */
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus {
    public class ColorGroupRandomizer : ChunkRandomizer {
        [UnityEngine.SerializeField] ColorGroupType[] _groups;
        IColorGroupRandomizable[] _randomizables;
        
        public override void ApplyRandomizer(NorlafenRandom random)
        {
            // An empty list returns before any draw and leaves every component's group as it was.
            if(_groups.Length == 0)
            {
                return;
            }
            
            // The components are looked up once and then cached, so components added later are
            // never randomized.
            if(_randomizables == null)
			{
				_randomizables = GetComponents<IColorGroupRandomizable>();
			}
            
            foreach(var r in _randomizables)
            {
                r.SetRandomizedColorGroup(random.RandomElement(_groups));
            }
		}
    }
}
