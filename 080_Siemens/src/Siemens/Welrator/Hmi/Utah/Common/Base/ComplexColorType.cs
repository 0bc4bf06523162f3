namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Which colours a colour property accepts, and so which colour dialog edits it.
	/// </summary>
	public enum ComplexColorType
	{
		NonTransparent,
		NonGradient,
		TransparentColor,
		Gradient,
		Both,
		ThemeColor
	}
}
