using UnityEngine;

namespace NORLAFEN.Components.Utilities.AssetValidation
{
	/// <summary>
	/// The most generic for of an asset with the ability to signal validate.
	/// </summary>
	public interface IAsset
	{
		/// <summary>
		/// Asset validation callback.
		/// </summary>
		/// <value>The on validated.</value>
		AssetEvent OnValidated { get; }
	}
}
