using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SecurityClass.Interpreter
{
	/// <summary>
	/// Implementation to call a method in CimSnmpAdjust Acf on the containing device
	/// </summary>
	internal class CimSnmpAdjustRecordUploader
	{
		/// <summary>
		/// Uploads CIMSNMPAdjust to CPU
		/// </summary>
		/// <param name="interfaceSubmodule">Interfacesubmodule from where to get the CIM Module</param>
		/// <param name="dataRecord">Data record for acoprocessing</param>
		/// <exception cref="System.ArgumentNullException">is thrown when interfaceSubmodule or dataRecord is null</exception>
		public void Upload(ICoreObject interfaceSubmodule, byte[] dataRecord)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException(nameof(interfaceSubmodule));
			}
			if (dataRecord == null)
			{
				throw new ArgumentNullException(nameof(dataRecord));
			}

			// The arguments are validated here so that the helper below only has to deal with a
			// missing container or missing actions.
			this.InterpretCIMSNMPAdjustBlock(interfaceSubmodule, dataRecord);
		}

		private void InterpretCIMSNMPAdjustBlock(ICoreObject interfaceSubModule, byte[] dataRecord)
		{
			// The record is forwarded to the containing device; if there is no container, nothing
			// happens and no error is raised.
			var device = interfaceSubModule.GetLinkedObject(DeviceItemData.Container)?.GetConfigObject();
			// Create method data and call method
			if (device == null)
			{
				return;
			}
			var methodData = device.ConfigObject.HwcnBasicsFacade.CreateMethodData();
			methodData.Name = "InterpretCimSnmpAdjustRecord";
			methodData.Arguments["DataRecord"] = dataRecord;
			// The method data is built before the actions check, so a device without actions
			// simply drops the record.
			if (device.BaseActions == null)
			{
				return;
			}
			device.BaseActions.CallMethod(methodData);
		}
	}
}
