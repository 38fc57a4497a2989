/*
 * Lists four slide directions: left, right, up and down.
 */
namespace NORLAFEN.Components.UI
{
	public enum SlideDirection
	{
		Left,
		Right,
		Up,
		Down,
	}
}
