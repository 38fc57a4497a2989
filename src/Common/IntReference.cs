/*
 * An int read from an IntVariable when one is assigned and from a local constant otherwise. It is
 * written the same way and converts implicitly to int.
 */
namespace NORLAFEN.Common
{
	[System.Serializable]
	public struct IntReference
	{
		public int Constant;
		public IntVariable Variable;
		
		public int Value
		{
			get { return Variable == null ? Constant : Variable.Value; }
			set
			{
				if (Variable == null)
				{
					Constant = value;
				} 
				else
				{
					Variable.Value = value;
				}
			}
		}
		
		public static implicit operator int(IntReference i)
		{
			return i.Value;
		}
	}
}
