namespace Siemens.Welrator.Safety.UI.DataBinding
{
	/// <summary>
	/// Contains all possible signature types, which can be retrieved from the offline F signature class
	/// </summary>
	internal enum OfflineFSignatureType
	{
		/// <summary>
		/// The order matches the GetOffline…Signature methods of ISignatureGridLogic. Code that
		/// relies on the enum order must be updated together with this list.
		/// </summary>
		OverallFunctionalSignature,
		FunctionalSoftwareSignature,
		FunctionalHardwareSignature,
		CommunicationPropertiesSignature,
		CommunicationAddressSignature
	}
}
