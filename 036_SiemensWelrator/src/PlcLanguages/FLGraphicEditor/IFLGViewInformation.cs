namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor 
{
	using System.Drawing;

	/// <summary>
	/// Supply access for C++ Editor
	/// </summary>
	public interface IFLGViewInformation
	{
		/// <summary>
		/// Gets the line out position.
		/// </summary>
		PointF LineOutPosition
		{
			// Position in float coordinates, exposed for the C++ editor side.
			get;
		}
	}
}
