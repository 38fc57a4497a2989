/*
 * Constructing it makes this the global Log.Audio category, labelled "Audio", with the audio
 * namespace as its callstack prefix.
 */
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Audio
{
	/// <summary>
	/// <para>Custom <see cref="LogCategory"/>.</para>
	/// </summary>
	public class AudioLogCategory : LogCategory
	{
		public AudioLogCategory(int categoryId) :
			base(categoryId)
		{
			Log.Audio = this;
			CategoryText = "Audio";
		}

		public override string[] GetCallstackPrefixes()
		{
			return new string[] {"NORLAFEN.Components.Audio."};
		}
	}
}
