#region<Usings>

using System;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Automation.Utilities.Diagnostics;
using Siemens.Automation.Utilities.Resources;
using Siemens.Automation.UM.Umac.BusinessLogic;
using Siemens.Welrator.PlcLanguages.UM.UmacBusinessLogic.Block;
using Siemens.Welrator.PlcLanguages.BlockHandling.Block;
using Siemens.Automation.UM.Umac.BusinessLogic.WelratorCentral.Block;
using Siemens.Automation.ObjectFrame.Service.Interfaces.Enumeration;
using Siemens.Automation.UM.Umac.BusinessLogic.WelratorCentral.ObjectCenter;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Automation.UM.BusinessLogic.Core;
using Siemens.Automation.Plc.UM.BusinessLogic.PlcUtilities;
using Siemens.Automation.OLS.UM.BusinessLogic.Core;
using Siemens.Automation.Plc.UM.BusinessLogic.PlcUtilities.UmacExtensions;

#endregion<Usings>

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
	/// <summary>
	/// Implements the business logic for the data bag of code blocks.
	/// </summary>
	internal class CodeBlockDataBagBusinessLogic
		: BlockAndTypeDataBagBusinessLogicBase, ICodeBlockDataBag
	{
		/// <summary>
		/// Constructor called by the 
		/// <see cref="Siemens.Automation.ObjectFrame.ServiceManager">ServiceManager</see>.
		/// </summary>
		/// <param name="coreObject">Reference to the coreObject.</param>
		/// <param name="serviceCookie">ServiceCookie.</param>
		internal CodeBlockDataBagBusinessLogic(
				ICoreObject		coreObject,
				int				serviceCookie
			)
			: base(coreObject, serviceCookie)
		{ }
        
		/// <summary>
		/// Provides core object<br/>
		/// - either an instance of core's internal object support that provides
		///   own services and core object's services from framework<br/>
		/// - or an instance which holds just core object's services from framework<br/>
		/// depending on service cookie.
		/// </summary>
		/// <param name="serviceType">
		/// The service type
		/// </param>
		/// <returns>
		/// Requested service instance<br/>
		/// or null if service type is not supported.
		/// </returns>
		protected override object GetService(Type serviceType)
		{
			// Only an exact type match is answered here. The class implements ICodeBlockDataBag
			// itself, so the instance is the service and no separate object is created. A request
			// for another interface this class also implements does not match this equality test
			// and is resolved by the base instead.
			if (serviceType == typeof(ICodeBlockDataBag))
			{
				// return self reference
				return this;
            }
			else
			{
				// Every other type falls through unchanged, so this override adds just the one
				// service on top of the shared block and type logic.
				return base.GetService(serviceType);
			}
        }
	}
}
