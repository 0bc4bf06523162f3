namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor 
{

	/// <summary>
	/// Supply Line out information if Output is to Displayed
	/// </summary>
	public interface ISupplyLineOutInfo
	{
		/// <summary>
		/// DisableLineOut True if Line Out is to be hidden
		/// </summary>
		bool DisableLineOut
		{
			// When true, the line out is hidden.
			get;
		}
	}
}
