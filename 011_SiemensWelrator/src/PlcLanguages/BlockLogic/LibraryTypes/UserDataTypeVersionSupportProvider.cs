using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Version;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
	/// <summary>
	/// Welrator language's implementation of the <see cref="Siemens.Automation.CommonServices.Library.Support.Version.IVersionSupportProvider"/> for UDTs.
	/// </summary>
	public class UserDataTypeVersionSupportProvider : ByCopyVersionSupportProvider
	{
		///<summary>
		///Default constructor
		///</summary>
		public UserDataTypeVersionSupportProvider(IVersionObject versionObject, 
                                                  ILibraryTypeHelperFacade libraryTypeHelperFacade)
			: base(versionObject, libraryTypeHelperFacade)
		{
		}

		/// <summary>
		/// Retrieves the V13.Sp1 type convert support.
		/// </summary>
		///
		/// <returns>
		/// The V13.Sp1 type convert support provider.
		/// </returns>
		public override IV13Sp1TypeConvertSupport GetV13Sp1TypeConvertSupport()
		{
			// The convert support is created without any reference to this version or its facade,
			// and a new one is returned on each call.
			return new UserDataTypeV13Sp1TypeConvertSupport();
		}
	}
}
