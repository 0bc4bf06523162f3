using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	/// Members shared by every decentral IO device wrapper, covering external controllers, send
	/// clock, sync and MRP domains, ring ports and second level validation. Implementers hold event
	/// registrations, so Dispose must release them.
	/// </summary>
	internal interface IPnIOIFDecentralBLWrapperBase : IDisposable
	{
		/// <summary>
		///     Number of external I-Device Controllers (attached to I-Device)
		/// </summary>
		uint NumberOfExternalIoControllers { get; }

		/// <summary>
		///     External send clock [ms] and set/override in MirroredPlc
		/// </summary>
		float ExternalSendClock { get; set; }

		/// <summary>
		///     Association with rt domain (only available for subnet 'real' time) else null.
		/// </summary>
		IConfigBase SyncDomain { get; }

		/// <summary>
		///     Returns object representing the MRP Domain (MRPDomain) of the current Subnet or null if not exist.
		/// </summary>
		IConfigBase MrpDomain { get; }

		/// <summary>
		/// Sync domain seen through the ACF model; read alongside SyncDomain, which is null when
		/// the subnet has no real time domain.
		/// </summary>
		IAcfSyncDomain AcfSyncDomain { get; }

		/// <summary>
		///     Gets a value indicating whether MRP is supported by configured hardware or not
		/// </summary>
		bool MrpSupported { get; }

		/// <summary>
		///     Gets a value indicating whether shared device is supported or not
		/// </summary>
		bool SharedDeviceSupported { get; }

		/// <summary>
		/// MRP domain seen through the ACF model; it is the counterpart of MrpDomain, which may be
		/// null when the subnet has no MRP domain.
		/// </summary>
		IAcfMediaRedDomain AcfMrpDomain { get; }

		/// <summary>
		///     Association with project representative (Interface_Subslot or Interface_Submodule)
		/// </summary>
		IConfigBase InterfaceSubmodule { get; }

		/// <summary>
		///     Selection of alternative redundancy.
		/// </summary>
		bool AlternativeRedundancy { get; set; }

		/// <summary>
		///     Flag PROFINET role redundancy manager of MRP domain
		/// </summary>
		bool MrpDiagnosis { get; set; }

		/// <summary>
		///     Value of the PROFINET roles as defined in protocol; see APIGUI_PN_MRP_RED_DOMAIN_MGR_*
		/// </summary>
		uint RedundancyRole { get; set; }

		/// <summary>
		///     (read-only) List of project representatives for ring ports
		/// </summary>
		System.Collections.ObjectModel.ReadOnlyCollection<IConfigObject> SelectedRingPorts { get; }

		/// <summary>
		///     Name of the PROFINET MRP domain
		/// </summary>
		string MRPDomainName { get; set; }

		/// <summary>
		///     Check for MRP role supported of selected ring ports
		/// </summary>
		bool PnMrpSupportsRingConfig(int ringPortNumber);

		/// <summary>
		///     Check if device supports PN MRP profile diagnosis
		/// </summary>
		bool SelectedRingPortsSupportDiagnosis();

		/// <summary>
		///     Get Attribute InterfaceSubmodule::PnIoNumberOfExternalIoControllers get values
		/// </summary>
		List<NamedValue> GetExternalIoControllerNumbers();

		/// <summary>
		///     Get Attribute Controller_Submodule::PnIoArNumberOfDevices
		/// </summary>
		List<NamedValue> GetARNumbers();

		/// <summary>
		///     Determine supported MRP roles
		/// </summary>
		List<NamedValue> GetSupportedMrpRoles();

		/// <summary>
		///     MRP domain name determination
		/// </summary>
		List<NamedValue> GetMrpDomainNames();

		/// <summary>
		///     Assign MRP domain to IO Interface
		/// </summary>
		void SetDomainOnInterface(object name);

		/// <summary>
		///     Sets the ring ports.
		/// </summary>
		/// <param name="ringPortNumber">The number of the ring port.</param>
		/// <param name="value">The value.</param>
		void SetRingPortToValue(int ringPortNumber, object value);

		/// <summary>
		///     Gets the ring port.
		/// </summary>
		/// <param name="ringPortNumber">The number of the ring port.</param>
		/// <returns>Config object for the ring port</returns>
		IConfigObject GetRingPort(int ringPortNumber);

		/// <summary>
		///     Find all ring port alternatives in project
		/// </summary>
		List<NamedValue>[] FindRingPorts();

		/// <summary>
		///     Second Level Validation of Ringports.
		/// </summary>
		/// <returns>
		///     <c>True</c> - no error
		///     <c>False</c> - error.
		/// </returns>
		bool SecondLevelValidationRingPort(bool useNameValidation, int ringPortNumber, ObjectId newPortObjectId,
			string newPortName);

		/// <summary>
		///     Setter for Attribut.NumberOfIoControllers.
		///     Equivalent to AT_CONTROLLERS
		/// </summary>
		void SetNumberOfExternalIoControllers(uint value);

		/// <summary>
		///     Getter for Attribut.NumberOfIoControllers.
		///     Equivalent to AT_CONTROLLERS
		/// </summary>
		uint GetNumberOfExternalIoControllers();

		/// <summary>
		///     Second level validation of the Attribute:
		///     AT_CONTROLLERS: Check if number of attached I-Device controllers is > 0.
		/// </summary>
		/// <param name="inputValue">Overgiven input value</param>
		/// <returns>Error Message (empty of successfull)</returns>
		string SecondLevelValidationNumberOfExternalIoControllers(object inputValue);

		/// <summary>
		///     Second level validation of the Attribute:
		///     Check if attached I-Device controllers are different via_device_access.
		/// </summary>
		string SecondLevelValidationControllersWithAccess(object inputValue);

		/// <summary>
		///     Second level validation of the Attribute:
		///     MRP redundancy role.
		/// </summary>
		/// <param name="inputValue">Input value</param>
		/// <param name="strings">Output string</param>
		/// <returns>Value of Redundancy Role.</returns>
		MRPRedundancyRole SecondLevelValidationRedundancyRole(object inputValue, out string[] strings,
			IMrpWithoutRoleInRingChecker mrpWithoutRoleInRingChecker);

		/// <summary>
		///     Second level MRP different Domain.
		/// </summary>
		/// <returns>bool indicated weather domain differs</returns>
		bool SecondLevelValidationDifferentMRPDomainCheck();

		/// <summary>
		///     Is PisdUseCase
		/// </summary>
		bool IsPisdUseCase { get; }

		/// <summary>
		///     Update user adjusted values during undo
		/// </summary>
		void UpdateUserAdjustedValuesDuringUndo();

		/// <summary>
		///     Executes Cytato and SLC cutomer validation
		/// </summary>
		/// <param name="force"> ignore not touched flags of attributes</param>
		void ExecuteCytatoAndSlcSequence(bool force = false);
	}
}
