using UnityEngine;


namespace Tayx.Graphy.UI
{
	/// <summary>
	/// Moveable UI elements.
	/// </summary>
	public interface IMovable
	{
		/// <summary>
		/// Sets the position.
		/// </summary>
		/// <param name="newModulePosition">New position.</param>
		void SetPosition(GraphyManager.ModulePosition newModulePosition);
	}
}
