namespace NORLAFEN.Components.UI
{
    /// <summary>A piece of state that a navigation hands to the slices of the view it goes to.</summary>
    public abstract class StateInfo
    {
    }
}
