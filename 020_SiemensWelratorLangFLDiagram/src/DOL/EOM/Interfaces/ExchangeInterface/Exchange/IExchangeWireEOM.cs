namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	/// <summary>
	/// Exchange builder for a wire linking pins of parts and references by UId.
	/// </summary>
	internal interface IExchangeWireEOM
	{
		IExchangeNetEOM Parent { get; }
		bool AddUId(int uId);
		/// <summary>
		/// A powerline wire takes contacts and coils on pin "In".
		/// </summary>
		bool AddIsPowerline(bool isPowerline);

		/// <summary>
		/// The UId must belong to a reference added to the same net, or ReferenceDoesNotExist may
		/// be logged.
		/// </summary>
		bool AddConnectionToReference(int referenceUId);

		// Possible names:
		// 		ENO for EnoConnection
		// 		In1,In2,....InN for parameter connections
		// 		contacts/coils: standard line: In,Out
		// 				   parallel : In1,In2...InN , Out1,Out2....OutN
		// 				   powerline: In
		bool AddConnectionToPart(string pinName, int partUId, int commentId);
		/// <summary>
		/// Used for parameter pins of call parts; plain part pins use AddConnectionToPart.
		/// </summary>
		bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId);
	}
}
