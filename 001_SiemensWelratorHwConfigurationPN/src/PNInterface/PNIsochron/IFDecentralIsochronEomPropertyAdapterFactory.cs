/*
 * Maps the Ti/To mode combo box to the business-logic value of the "PnIsochronIFDecentralBL"
 * service, and throws an Openness user error for any value it does not know.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
	internal class IFDecentralIsochronEomPropertyAdapterFactory : IsochronEomPropertyAdapterFactoryBase
	{
		public IFDecentralIsochronEomPropertyAdapterFactory(IConfigBase currentObject)
			: base(currentObject)
		{
			m_BLServiceName = "PnIsochronIFDecentralBL";
		}

		protected override void SetHandlerTiToModeComboBox(PropertyAdapterBase info, object value)
		{
			// Combo values 1, 3 and 4 become 0, 1 and 2. For example, 3 writes 1 to
			// PnIsoTiToCalcMode, and 2 throws OPN_InvalidIsoCalcMode with "2" as its text.
			int comboValue = (int)value;
			uint value2;
			switch (comboValue)
			{
			case 1:
				value2 = 0u;
				break;
			case 3:
				value2 = 1u;
				break;
			case 4:
				value2 = 2u;
				break;
			default:
				throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidIsoCalcMode", new MultilingualText[1]
				{
					(MultilingualText)Convert.ToString(comboValue)
				});
			}
			SetBLPropertyValue("PnIsoTiToCalcMode", value2);
		}
	}
}
