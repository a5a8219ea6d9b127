namespace Assets.Scripts
{
	/// <summary>
	/// Simple interface for function of interpolation. Define function which map from [0,1] -> [0,1]
	/// </summary>
	public interface Interpolation 
	{
		/// <summary>
		/// Maps f in [0,1] to [0,1].
		/// </summary>
		float apply(float f);
	}
}
