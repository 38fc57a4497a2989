/*
 * Editor-created asset listing the levels offered when extending a run, each with name, rating,
 * section and spin-entry prefab, plus a cost array priced in one currency.
 */
using UnityEngine;

using NORLAFEN.RunnerCore.BuildingBlocks;


namespace NORLAFEN.Venus {

    [CreateAssetMenu(menuName = "Venus/Config/Extend Run Config")]
    public class ExtendRunConfig : ScriptableObject {
        [System.Serializable]
        public class Level {
            public string Name;
            public int Rating;
            public Section Section;
            public SpinEntryUI SpinEntryPrefab;
        }

        public Level[] Levels;
        public int[] Costs;
        public CurrencyType CostCurrency = CurrencyType.FluffyCash;
    }
}
