/*
 * Acts as the central factory for the common services: notification services and their extractor,
 * the data member resolver, link logic objects, the text resolver, folder repair and the
 * communication model. Most storage factories share one shape: an IStorageConverter that
 * translates between an interface type and a class type, plus the IFBlock the storage belongs to.
 * Callers receive IStorage<TInterface> and never handle TClass directly.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
using Siemens.Welrator.Safety.Interface.DataContracts.SafetyProgramInformation;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using IBlockStructure = Siemens.Welrator.Lang.BlockInterface.Interfaces.IBlockStructure;

namespace Siemens.Welrator.Safety.Interface.Common
{
	using System;

	public interface IInterfaceCommonFactory
	{
		FailsafeNotification.INotificationServiceExtractor NotificationServiceExtractor { get; }

		IFailsafeNotificationService CreateFailsafeNotificationService(FailsafeNotificationServiceCreation failsafeNotificationServiceCreation);

		INotificationService CreateNotificationService(ICoreObject coreObject);

		IDataMemberResolver CreateDataMemberResolver();

		IPlainCodedLinkLogic CreatePlainCodedLinkLogic();

		/// <summary>
		/// TInterface is what callers load and store, and TClass is the type the converter
		/// translates to and from. Each storage is bound to the one fBlock passed in.
		/// </summary>
		IStorage<TInterface> CreateDataContractPlainTreeStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock);
		
		IStorage<TInterface> CreateDataContractFunctionalSignatureStorage<TInterface, TClass>(
			IStorageConverter<TInterface, TClass> converter, IFBlock fBlock);

		IStorage<TInterface> CreateDataContractFunctionalSignatureCompensationStorage<TInterface, TClass>(
			IStorageConverter<TInterface, TClass> converter, IFBlock fBlock);
		
		IStorage<TInterface> CreateDataContractCodedTreeStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock);
		
		ICodedCorrectionLinkLogic
			CreateCodedCorrectionLinkLogic();
		
		IStorage<TInterface> CreateDataContractGlobalTreeStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock);
		
		IStorage<TInterface> CreateDataContractCompilerBlockVersionStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock);
		
		/// <summary>
		/// Differs from the converter overload above: it takes a single type parameter and a
		/// Func&lt;TType&gt; in place of an IStorageConverter.
		/// </summary>
		IStorage<TType> CreateDataContractGlobalTreeStorage<TType>(
			IFBlock fBlock, Func<TType> createNewFunc);

		/// <summary>
		/// The converter type is fixed here to IPlainTreeStorage and PlainTreeAccessesStorageBase
		/// rather than left generic.
		/// </summary>
		IStorageTransferStorage CreateUploadStorageTransferStorage(
			IStorageConverter<IPlainTreeStorage, DataContracts.PlainTreeAccessesStorageBase> plainTreeStorageConvertFactory);

		IMultiLanguageBlockTextResolver CreateMultiLanguageBlockTextResolver();

		SystemFolderRepair.IFolderRepair CreateFolderRepair();
		
		IFCommunicationModel CreateCommunicationModel();
	}
}
