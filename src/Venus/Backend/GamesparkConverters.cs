using System.Collections.Generic;
using NORLAFEN.Components.Json;

namespace NORLAFEN.Venus.Backend
{
    //
    // The shapes of the cloud code's script data, and their conversion to the backend's types.
    //
    public struct GamesparkCatalogItemWithAmount
    {
        public string Kind;
        public string ID;
        public int Amount;

        public static CatalogItemWithAmount[] AsCatalogItems(GamesparkCatalogItemWithAmount[] items)
        {
            var list = new List<CatalogItemWithAmount>();
            if (items != null)
            {
                foreach (var e in items)
                {
                    list.Add(new CatalogItemWithAmount()
                    {
                        Content = new CatalogItem()
                        {
                            Kind = string.Equals(e.Kind, "Character") ? CatalogItemKind.Character : CatalogItemKind.Currency,
                            ID = e.ID
                        },
                        Amount = e.Amount
                    });
                }
            }
            return list.ToArray();
        }
    }

    public class GamesparkMapProgression
    {
        public MapProgressionMap[] Maps = null;

        public static MapProgression AsMapProgression(GamesparkMapProgression progression)
        {
            return new MapProgression() { Maps = progression.Maps };
        }
    }

    public class GamesparkExperienceReward
    {
        public int Rewarded = 0;
        public int Comsumed = 0;
        public ExperienceRewardStep[] Steps = null;

        public static ExperienceReward AsExperienceReward(GamesparkExperienceReward reward)
        {
            if (reward == null)
                return new ExperienceReward() { Steps = new ExperienceRewardStep[0] };

            return new ExperienceReward()
            {
                Rewarded = reward.Rewarded,
                Comsumed = reward.Comsumed,
                Steps = reward.Steps
            };
        }
    }

    public class GamesparkPlayer
    {
        public int Energy = 0;
        public int Level = 0;
        public int Experience = 0;
        public int LevelExperienceRequired = 0;

        public Player AsPlayer()
        {
            return new Player()
            {
                Energy = Energy,
                Level = Level,
                Experience = Experience,
                LevelExperienceRequired = LevelExperienceRequired
            };
        }
    }

    public class GamesparkWallet
    {
        [SerializedAs(BackendHelper.CurrencyFluffyID)] public int Fluffy = 0;
        [SerializedAs(BackendHelper.CurrencyRigidID)] public int Rigid = 0;

        public WalletResult AsResult()
        {
            return new WalletResult()
            {
                Currencies = new Dictionary<string, int>()
                {
                    { BackendHelper.CurrencyFluffyID, Fluffy },
                    { BackendHelper.CurrencyRigidID, Rigid }
                }
            };
        }
    }
}
