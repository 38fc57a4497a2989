/*
 * Declares string key-value storage with delete, store and fetch; when fetch gets no default
 * argument, that default is null.
 */
using UnityEngine;

namespace NORLAFEN.Gamespark
{
	public interface IGamesparkStorage
	{
		void Delete( string key );
		string Fetch( string key, string defaultValue = null );
		void Store( string key, string value );
	}
}
