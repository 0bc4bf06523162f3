namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The direction a colour gradient runs in.
	/// </summary>
	public enum GradientOrientation
	{
		Horizontal,
		Vertical,
		Vertically = Vertical
	}
}
