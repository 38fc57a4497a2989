/*
 * A project asset holding a single primary color, created from the Venus asset menu.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	[CreateAssetMenu(menuName = "Venus/New ColorConfig")]
	public class ColorConfig : ScriptableObject
	{
		public Color PrimaryColor;
	}
}
