/*
 * Two data bag classes, one for data blocks and one for user data types, hand their core object
 * and service cookie to a shared base and answer a service lookup for their own interface with
 * themselves, passing every other requested type to the base lookup.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
	internal class DataBlockDataBagBusinessLogic : BlockAndTypeDataBagBusinessLogicBase, IDataBlockDataBag
	{
		internal DataBlockDataBagBusinessLogic(ICoreObject coreObject, int serviceCookie)
			: base(coreObject, serviceCookie)
		{
		}
		protected override object GetService(Type serviceType)
		{
			// The type must match exactly, so a request for any other interface goes to the base
			// lookup.
			if (serviceType == typeof(IDataBlockDataBag))
			{
				return this;
			}
			return base.GetService(serviceType);
		}
	}

	internal class UserDataTypeDataBagBusinessLogic : BlockAndTypeDataBagBusinessLogicBase, IUserDataTypeDataBag
	{
		internal UserDataTypeDataBagBusinessLogic(ICoreObject coreObject, int serviceCookie)
			: base(coreObject, serviceCookie)
		{
		}
		protected override object GetService(Type serviceType)
		{
			if (serviceType == typeof(IUserDataTypeDataBag))
			{
				return this;
			}
			return base.GetService(serviceType);
		}
	}
}
