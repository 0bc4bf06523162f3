using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Checks decentral R1 devices for being part of one big R1 ring
	/// </summary>
	internal interface IDecentralR1RingChecker
	{
		/// <summary>
		///     Checks for one big R1 ring
		/// </summary>
		/// <param name="checkLeadingInterfaceOnly">If set to <c>true</c> [check
		///     controller interface only].
		/// </param>
		IDecentralR1RingCheckerDto CheckForOneBigRingInR1(bool checkLeadingInterfaceOnly);
	}

	/// <summary>
	///     Result of consistency check for R1 ring consistency
	/// </summary>
	internal interface IDecentralR1RingCheckerDto
	{
		/// <summary>
		///     Gets a value indicating whether this instance is consistent.
		/// </summary>
		bool IsConsistent { get; }

		/// <summary>
		///     Gets the name of the MRP domain.
		/// </summary>
		string MrpDomainName { get; }

		/// <summary>
		///     Gets the name of the R1 station reagrding R1 ring consistency issue.
		/// </summary>
		/// <value>
		///     The name of the station.
		/// </value>
		string StationName { get; }
	}
}
