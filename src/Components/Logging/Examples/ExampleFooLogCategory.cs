using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Logging.Examples
{
    public class ExampleFooLogCategory : LogCategory
    {
        public ExampleFooLogCategory(int categoryId) : base(categoryId)
        {
            Log.ExampleFoo = this;
            CategoryText = "ExampleFoo";
        }
    }
}
