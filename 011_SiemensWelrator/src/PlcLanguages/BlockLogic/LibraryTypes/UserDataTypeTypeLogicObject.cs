using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
	/// <summary>
	/// Implementation of <see cref="Siemens.Automation.CommonServices.Library.ITypeObject"/>  for UDTs.
	/// </summary>
	public class UserDataTypeTypeLogicObject : IECPLByCopyTypeLogicObject
	{
		///<summary>
		///Default constructor
		///</summary>
		public UserDataTypeTypeLogicObject(ICoreObject coreObject, IIecplFacade iecplFacade)
			: base(coreObject, iecplFacade)
		{
		}

		/// <summary>
		/// (internal: IDLC)
		/// Creates the services for the type CoreObject.
		/// </summary>
		///
		/// <returns>
		/// The new type support services.
		/// </returns>
		protected override ITypeSupportProvider GetTypeSupportProvider()
		{
			// A new provider is created on each call, bound to this type object; nothing is
			// cached.
			return new UserDataTypeTypeSupportProvider(this);
		}
	}
}
