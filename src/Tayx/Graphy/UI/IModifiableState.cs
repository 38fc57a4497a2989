using UnityEngine;


namespace Tayx.Graphy.UI
{
	/// <summary>
	/// If the <see cref="GraphyUI"/> state is modifiable.
	/// </summary>
	public interface IModifiableState
	{
		/// <summary>
		/// Sets the new <see cref="GraphyUI"/> state.
		/// </summary>
		/// <param name="newState">New module state.</param>
		void SetState( GraphyManager.ModuleState newState);
	}
}
