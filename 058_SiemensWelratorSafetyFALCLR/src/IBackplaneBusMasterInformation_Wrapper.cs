namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// What the backplane bus master tells of itself.
	/// </summary>
	public interface IBackplaneBusMasterInformation_Wrapper
	{
		string SerialNumber { get; }
	}
}
