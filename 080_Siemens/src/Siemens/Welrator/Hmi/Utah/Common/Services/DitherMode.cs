namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// How colours are dithered when an image is reduced to fewer colours.
	/// </summary>
	public enum DitherMode
	{
		None,
		ErrorDiffusion,
		ErrorScatter
	}
}
