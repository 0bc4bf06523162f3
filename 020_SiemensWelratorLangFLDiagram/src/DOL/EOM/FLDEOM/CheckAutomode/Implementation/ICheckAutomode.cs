namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation
{
	/// <summary>
	/// Checks the automode configuration; the result says whether it is valid.
	/// </summary>
	internal interface ICheckAutomode
	{
		/// <summary>
		/// Returns true if valid
		/// </summary>
		/// <returns></returns>
		bool CheckAutomode();
	}
}
