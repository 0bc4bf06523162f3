using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.HwConfiguration.Model;
using FCommunication = global::Siemens.Welrator.Safety.Model.FCommunication;
using DeviceItemData = global::Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
	/// <summary>
	/// A class containing the <see cref="TypeId"/>s of objects as well as the <see cref="ModelChangeTypes"/> 
	/// that are relevant for safety.
	/// </summary>
	internal class FailsafeRelevantObjectChanges
	{
		/// <summary>
		/// Contains a list of <see cref="TypeId"/> and their according <see cref="ModelChangeTypes"/>
		/// that are relevant for monitoring the changes of a container belonging to the <see cref="MonitorableTypeIds"/> 
		/// and descendants.
		/// </summary>
		public static readonly IList<System.Tuple<NotificationType, IDictionary<TypeId, ModelChangeTypes>>> MonitorableTypeIds = new List<System.Tuple<NotificationType, IDictionary<TypeId, ModelChangeTypes>>>
			{
				new System.Tuple<NotificationType, IDictionary<TypeId, ModelChangeTypes>>(NotificationType.Post, new Dictionary<TypeId, ModelChangeTypes>
						{
							{RuntimegroupInfo.TypeId, (ModelChangeTypes)95},
							{RuntimegroupCommunicationInfo.TypeId, (ModelChangeTypes)95},
							{FailsafeCompilationInfo.TypeId, (ModelChangeTypes)95},
							{FSignature.TypeId, (ModelChangeTypes)95},
							{FailsafeProgramSettings.TypeId, (ModelChangeTypes)92},
							// May also be a ProgUnit in a ST Call Param, but we do not use any non-FC/FC ST Calls.
							{ProgramCycleEventData.TypeId, (ModelChangeTypes)92},
							{CyclicInterruptEventData.TypeId, (ModelChangeTypes)92},
							{SynchronousCycleEventData.TypeId, (ModelChangeTypes)92},
							{FKey.TypeId, (ModelChangeTypes)95},
							{FailsafeInfo.TypeId, (ModelChangeTypes)94},
							{EAMTZTagTableData.TypeId, (ModelChangeTypes)94},
							{EAMTZTagData.TypeId, (ModelChangeTypes)94},
							{SimaticConstantTagData.TypeId, (ModelChangeTypes)94},
							{UserTypeData.TypeId, (ModelChangeTypes)95},
							{CodeBlockData.TypeId, (ModelChangeTypes)95},
							{LoadablePlusCodeBlockData.TypeId, (ModelChangeTypes)95},
							// Loadable SW Blocks.
							{LoadableCodeBlockData.TypeId, (ModelChangeTypes)95},
							// Global DBs (Type actually implements additional interface, i.e. LoadablePlusObject, leading to the same result).
							{DataBlockData.TypeId, (ModelChangeTypes)95},
							// Loadable LUD Blocks.
							{LoadableSWObjectS7Data.TypeId, (ModelChangeTypes)93},
							{FBlockInfo.TypeId, (ModelChangeTypes)95},
							{DeviceItemData.TypeId, (ModelChangeTypes)95},
							{FModuleInfo.TypeId, (ModelChangeTypes)95},
							{FChannelInfo.TypeId, (ModelChangeTypes)95},
							{S7ControllerTargetData.TypeId, (ModelChangeTypes)94},
							{UnitData.TypeId, (ModelChangeTypes)24},
							{FCommunication.TypeId, (ModelChangeTypes)31},
							{SafetyOverOpcUaConsumer.TypeId, (ModelChangeTypes)95},
							{SafetyOverOpcUaProvider.TypeId, (ModelChangeTypes)95},
							{ProgramInformationSourceData.TypeId, (ModelChangeTypes)92},
							{FolderData.TypeId, (ModelChangeTypes)95}
						}),
			};
	}
}
