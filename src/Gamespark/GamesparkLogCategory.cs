/*
 * Log category labelled "GameSpark" that registers itself as Log.GameSpark when constructed.
 */
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Gamespark {
	public class GamesparkLogCategory : LogCategory {
		public GamesparkLogCategory(int categoryId) : base(categoryId) {
			Log.GameSpark = this;
			this.CategoryText = "GameSpark";
		}
	}
}
