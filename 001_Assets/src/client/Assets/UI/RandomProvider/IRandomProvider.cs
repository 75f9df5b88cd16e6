namespace Dralavia.Utils {

	/// <summary>
	/// Switch for provider of sqrt(dx*dx+dy*dy) from which x might be taken from + the random.
	/// 
	/// A provider provides of cause more than the those given values.
	/// </summary>
	public enum EDIRECTION {
		/// <summary>
		/// Values are fixed explicitly so casts to and from int stay stable.
		/// </summary>
		DRIGHT	= 0,
		DUP		= 1,
		DDIR	= 2
	}

	/// <summary>
	/// Type def to provide a random in [0|1] as float.
	/// </summary>
	public interface IRandomProvider<T> {
		/// <summary>
		/// get the random as float [0|1].
		/// </summary>
		/// <returns>The random value.</returns>
		T GetRandomValue();
	}
}
