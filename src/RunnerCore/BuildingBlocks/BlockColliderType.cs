namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	/// <summary>
	/// Specifies a block collider type. This is required at the moment
	/// since the <see cref="CharacterController2d" /> cannot check against
	/// different colider shapes in code.
	/// </summary>
	public enum BlockColliderType
	{
		/// <summary>
		/// Box is the first member and so the default value.
		/// </summary>
		Box,
		Ramp,
		ReverseRamp
	}
}
