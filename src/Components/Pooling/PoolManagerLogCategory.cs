using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Pooling
{
    public class PoolManagerLogCategory : LogCategory
    {
        public PoolManagerLogCategory(int categoryId) : base(categoryId)
        {
            Log.PoolManager = this;
            CategoryText = "PoolManager";
        }
    }
}
