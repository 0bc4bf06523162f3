using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
	/// <summary>
	/// Defines an interface for the internal PlcLibraryService object 
	/// to get access to specific functionalities
	/// </summary>
	public interface VELVOTROLibraryServiceInternalUpgrade :
		VELVOTROLibraryServiceInternal, VELVOTROLibraryService
	{
		/// <summary>
		/// Extracts a specific block part from IEC PL instruction for SysLibConvert
		/// </summary>
		/// <param name="instruction">source instruction</param>
		/// <param name="partName">name of part</param>
		/// <param name="controllerTarget">the PLC defining the data</param>
		/// <returns>part as CoreObject</returns>
		ICoreObject GetPartFromIECPLInstructionForSysLibConvert(ICoreObject instruction, string partName, ICoreObject controllerTarget);

		/// <summary>
		/// Imports the library core data in xml format for SysLibConvert
		/// </summary>
		/// <param name="stream">stream with xml content</param>
		/// <param name="controllerTarget">the PLC defining the data</param>
		void ImportXmlForSysLibConvert(Stream stream, ICoreObject controllerTarget);

		/// <summary>
		/// Exports the library's core content to Xml.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="controllerTarget">the PLC defining the data</param>
		void ExportXml(Stream stream, ICoreObject controllerTarget);

		/// <summary>
		/// Forces all elements in library to reload from their underlying IF
		/// </summary>
		void ReloadLibraryContent();

		/// <summary>
		/// Returns the interface root part for SysLibUpgrade
		/// </summary>
		/// <param name="persistence">part persistence</param>
		/// <param name="partName">partname of instruction</param>
		/// <param name="versionGuid">version guid of part</param>
		/// <returns></returns>
		ICoreObject GetInterfaceRootPartForSysLibUpgrade(ICorePersistence persistence, string partName, Guid versionGuid);

		/// <summary>
		/// Set external blocked numbers
		/// </summary>
		/// <param name="controllerTarget">controller target the numbers should be set to</param>
		/// <param name="blockedNumbers">blocked numbers</param>
		void SetBlockedNumbersForSysLibConvert(ICoreObject controllerTarget, ISet<int> blockedNumbers);

		/// <summary>
		/// Reset external blocked numbers
		/// </summary>
		/// <param name="controllerTarget">controller target to reset</param>
		void ResetBlockedNumbersForSysLibConvert(ICoreObject controllerTarget);
	}
}
