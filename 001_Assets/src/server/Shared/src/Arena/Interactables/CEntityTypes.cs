namespace Data.Arena
{
	/// <summary>
	/// Indicates the direction the entity is moving, attacking and probably more.
	/// </summary>
	/// <remarks>
	/// Do not alter the values as it will break the conversion to int and resulting is a broken animator component!
	/// </remarks>
    public enum EDirection
    {
        /// <summary>
        /// None is -1, outside the 0..8 range handed to the animator as int.
        /// </summary>
        None = -1,
        Default = 0,
        Top = 1,
        Right = 2,
        Down = 3,
        Left = 4,
        TopRight = 5,
        TopLeft = 6,
        DownRight = 7,
        DownLeft = 8,
		/// <summary>
		/// Max is 9, one past the last direction, so it counts Default through DownLeft.
		/// </summary>
		Max
    }

    public enum EOrientation
    {
        Horizontal = 0,
        Vertical = 1
    }

	public enum ESpotRangeBehaviour {
		UseGlobal,
		Override,
		Deactivate,
	}

	internal interface IDirectionProvider {
		EDirection GetDirection();
	}
}
