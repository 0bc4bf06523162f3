using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls
{
	/// <summary>
	/// This class stores the input informations,
	/// the result of the update method from DDnC commands
	/// and the mapping old to new refId
	/// </summary>
	/// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls.IUpdateAllCallsStructure"/>
	/// <seealso cref="System.IDisposable"/>
    internal sealed class UpdateAllCallsStructure : IUpdateAllCallsStructure, IDisposable
    {
		/// <summary>
		/// The block
		/// </summary>
		/// <seealso cref="Siemens.Welrator.Lang.BlockLogic.DOLInternal.IBlock"/>
		private readonly IBlock m_Block;
		/// <summary>
		/// The information about instance to be updated
		/// </summary>
		/// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls.IInstanceToUpdateInfo"/>
		private readonly List<IInstanceToUpdateInfo> m_InstanceToUpdateInfo = new List<IInstanceToUpdateInfo>();
		/// <summary>
		/// This is the mapping of old (deleted) refId to new refId
		/// </summary>
		/// <seealso cref="PEDictionary{TKey, TValue}"/>
		/// <seealso cref="System.Int32"/>
		private readonly PEDictionary<int, int> m_OldRefIdNewRefId = new PEDictionary<int, int>();
		/// <summary>
		/// The cookie for this class so we can remove the subscription
		/// </summary>
		/// <seealso cref="Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie"/>
		private IIdentManagerCookie m_NotificationServiceIdentCookie;
		/// <summary>
		/// The disposed
		/// </summary>
		private bool m_Disposed;


		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateAllCallsStructure" /> class.
		/// </summary>
		/// <param name="block">The block.</param>
		/// <exception cref="System.ArgumentNullException">block</exception>
		public UpdateAllCallsStructure(IBlock block)
        {
			if (block == null)
				throw new ArgumentNullException("block");
			m_Block = block;
        }
		/// <summary>
		/// Gets the instance to update information list.
		/// </summary>
		/// <value>
		/// The instance to update information.
		/// </value>
		/// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls.IInstanceToUpdateInfo"/>
		public IList<IInstanceToUpdateInfo> InstanceToUpdateInfo
		{
			get
			{
				return m_InstanceToUpdateInfo;
			}
		}
		/// <summary>
		/// Gets the old reference identifier new reference identifier Dictionary.
		/// </summary>
		/// <value>
		/// The old reference identifier new reference identifier dictionary.
		/// </value>
		/// <seealso cref="System.Int32"/>
		public IDictionary<int, int> OldRefIdNewRefId
		{
			get
			{
				return m_OldRefIdNewRefId;
			}
		}
		/// <summary>
		/// Gets the ident manager.
		/// </summary>
		/// <value>
		/// The ident manager.
		/// </value>
		/// <seealso cref="Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager"/>
		private IIdentManager IdentManager
		{
			get
			{
				return (IIdentManager)((IIECPLObject)m_Block).IdentManager;
			}
		}
		/// <summary>
		/// Gets the notification service ident.
		/// </summary>
		/// <value>
		/// The notification service ident.
		/// </value>
		/// <seealso cref="Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent"/>
		private INotificationServiceIdent NotificationServiceIdent
		{
			get
			{
				return (INotificationServiceIdent)((IServiceProvider)IdentManager).GetService(typeof(INotificationServiceIdent));
			}
		}
		/// <summary>
		/// Adds the instance to update information.
		/// </summary>
		/// <param name="instanceIdentRefId">The Instance ident ref identifier.</param>
		/// <param name="instructionIdentRefId">The Instruction Ident Ref identifier.</param>
		/// <param name="netId">The net identifier.</param>
		/// <param name="uId">The u identifier.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentException">invalid RefId - instanceIdentRefId</exception>
		/// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls.BlockLogicException">did not get the IdentManager</exception>
		public IInstanceToUpdateInfo AddInstanceToUpdateInfo(int instanceIdentRefId, int instructionIdentRefId, int netId, int uId)
        {
			if (IdentManager == null)
				throw new BlockLogicException("did not get the IdentManager");

			var iIdent = IdentManager.Get(instanceIdentRefId);
			// The instance ident must be an interface access, a global access or an IAufDBBlock.
			// Anything else, or an unknown RefId, is rejected.
			if (iIdent == null || !(iIdent is IInterfaceAccess || iIdent is IGlobalAccess || iIdent is IAufDBBlock))
				throw new ArgumentException("invalid RefId", "instanceIdentRefId");

			var iInstruction = (IInstruction)IdentManager.Get(instructionIdentRefId);

			if (iInstruction == null)
                throw new ArgumentException("invalid RefId", "instructionIdentRefId");

			var instructionUsage = iInstruction.GetInstructionUsageForLocation(netId, uId);

			var typeOfCodeGen = instructionUsage.InstructionImplementation.GetTypeOfCodeGeneration(instructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector());
			// Usages without code generation are not recorded, and the caller receives null
			// instead of an info.
			if (typeOfCodeGen == TypeOfCodeGeneration.None)
				return null;					// no update needed

			var newInstanceToUpdateInfo = new InstanceToUpdateInfoClass
            {
                InstructionIdentRefId = instructionIdentRefId,
                InstanceIdentRefId = instanceIdentRefId,
                NetId = netId,
                UId = uId
            };


			m_InstanceToUpdateInfo.Add(newInstanceToUpdateInfo);
            return newInstanceToUpdateInfo;
        }
		/// <summary>
		/// Registers for ident changed events.
		/// </summary>
		/// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls.BlockLogicException">We did not get the INotificationServiceIdent service.</exception>
		public void RegisterForIdentChangedEvents()
		{
			INotificationServiceIdent serviceIdent = NotificationServiceIdent;
			if (serviceIdent == null)
				throw new BlockLogicException("We did not get the INotificationServiceIdent service.");

			UnregisterForIdentChangedEvents();
			m_NotificationServiceIdentCookie = serviceIdent.SubscribeForIdentsOfParent(NotificationType.Attachment, IdentChangeTypes.Merge, IdentChangedNotificationHandler);
        }
		/// <summary>
		/// Unregisters for ident changed events.
		/// </summary>
		public void UnregisterForIdentChangedEvents()
		{
			// If the events were never registered, there is nothing to unsubscribe.
			if (m_NotificationServiceIdentCookie != null)
			{
				var serviceIdent = NotificationServiceIdent;
				serviceIdent?.UnsubscribeNotification(m_NotificationServiceIdentCookie);
				m_NotificationServiceIdentCookie = null;
			}
		}
		/// <summary>
		/// Updates the instance type and compile units.
		/// </summary>
		/// <param name="modifiedCompileUnit">The modified compile unit.</param>
		/// <returns></returns>
		public bool UpdateInstanceTypeAndCompileUnits(IList<int> modifiedCompileUnit)
		{
			bool result = true;
			using (IIdentManagerCookie icookie = ((IBaseIdentManager)((IIECPLObject)m_Block).IdentManager).Register(IdentManagerRegisterMode.Writeable))
			{
				var identManagerInternal = (IIdentManager)icookie.IdentManager;

				// The subscription is made while the writeable cookie is held, so merges caused by
				// the deletions and creations below are recorded in the mapping. It stays active
				// until Dispose.
				RegisterForIdentChangedEvents();

				if (InstanceToUpdateInfo.Count > 0)
				{
					var instanceToUpdateInfo = new List<IInstanceToUpdateInfo>();
					var instructionToUpdateInfo = new Dictionary<int, List<InstanceToUpdateInfoAndTemplateValues>>();
					foreach (var iit in InstanceToUpdateInfo)
                    {
						// Instances whose instruction has a positive RefId are updated directly.
						// Negative RefIds are grouped per instruction and rebuilt through a temp
						// copy below. A RefId of zero is ignored.
						if (iit.InstructionIdentRefId > 0)
							instanceToUpdateInfo.Add(iit);
						else if (iit.InstructionIdentRefId < 0)
                        {
							var iInstruction = (IInstruction)identManagerInternal.Get(iit.InstructionIdentRefId);
                            var instructionUsage = iInstruction?.GetInstructionUsageForLocation(iit.NetId, iit.UId);
                            var info = new InstanceToUpdateInfoAndTemplateValues
                            {   
                                InstanceToUpdateInfo = iit,
                                TemplateValues = instructionUsage?.TemplateValueHandler.GetTemplateValues(),
                                PrivateCompilerSelector = instructionUsage?.PrivateCompilerSelector.GetPrivateCompilerSelector()
                            };
                            if (instructionToUpdateInfo.ContainsKey(iit.InstructionIdentRefId))
								instructionToUpdateInfo[iit.InstructionIdentRefId].Add(info);
							else
								instructionToUpdateInfo.Add(iit.InstructionIdentRefId, new List<InstanceToUpdateInfoAndTemplateValues>() { info });
                        }
                    }
					var updatedInstance = new List<int>(InstanceToUpdateInfo.Count);
					var updateObj = new UpdateDataTypesForIECStarInstructions(m_Block);
					foreach (var iit in instanceToUpdateInfo)
                    {
						// Each instance is updated at most once, no matter how many infos refer to
						// it. It is only recorded when the update reports success.
						if (!updatedInstance.Contains(iit.InstanceIdentRefId))
						{
							var instance = identManagerInternal.Get(iit.InstanceIdentRefId);
							if (updateObj.UpdateInstanceFromInstanceUpdateInfo(iit))
								updatedInstance.Add(instance.RefId);
						}
                    }



					foreach (var kv in instructionToUpdateInfo)
                    {
						IInstruction newInstr;
						IInstruction oldInstr = null;
						IInstruction newInstrFromOld = null;
						PlcLibElementVersionId versionId = PlcLibElementVersionId.Empty;

						// All temp instructions share this fixed hidden location (net 5, uid 5).
						// The location is removed again after the instances have been updated.
						CrossRefLocation xRef = default(CrossRefLocation);
						xRef.NetId = 5;
						xRef.UId = 5;
						xRef.Hidden = true;

						// 1. check if we created a instruction in a previous iteration for the same instruction
						if (m_OldRefIdNewRefId.ContainsKey(kv.Key)) {
							newInstrFromOld = (IInstruction)identManagerInternal.Get(m_OldRefIdNewRefId[kv.Key]);
							if (newInstrFromOld == null || newInstrFromOld.RefId == 0)
								continue; // This can happen, if we have a new temp instruction created during previous iteration
							if (newInstrFromOld.RefId < 0)
								newInstr = newInstrFromOld;							
							else if (newInstrFromOld.RefId > 0)
								oldInstr = newInstrFromOld;
							versionId = newInstrFromOld.VersionId;
						} 

						if (newInstrFromOld == null)
						{
							// 2. let us delete the original instruction
							newInstr = (IInstruction)identManagerInternal.Get(kv.Key);
							versionId = newInstr.VersionId;

							// One reference is dropped for each recorded usage of this
							// instruction. If the instruction can still be fetched afterwards,
							// other usages keep it alive and it is left untouched.
							for (int i = 0; i < kv.Value.Count; i++)
								newInstr.DeleteReference();

							// 3. get it again, in case the instruction wass deleted
							newInstr = (IInstruction)identManagerInternal.Get(kv.Key);
							if (newInstr != null)
								continue;
						}

						// create instruction if we do not have one created in 1.
						if (oldInstr == null)
                        {
							// 4. create the temp instruction which is a copy of the deleted
							oldInstr = CreateInstruction(versionId, identManagerInternal, xRef);
							var tempInstructionUsage = oldInstr?.GetInstructionUsageForLocation(xRef.NetId, xRef.UId);
							// Only the first recorded usage supplies the template values and
							// compiler selector of the temp copy. The list is never empty, because
							// each key is created with one entry.
							tempInstructionUsage?.TemplateValueHandler.SetTemplateValues(kv.Value[0].TemplateValues);
							tempInstructionUsage?.PrivateCompilerSelector.SetPrivateCompilerSelector(kv.Value[0].PrivateCompilerSelector);

							// store old temp instruction for this loop and overwrite in case of multi loops
							if (m_OldRefIdNewRefId.ContainsKey(kv.Key))
								m_OldRefIdNewRefId.Remove(kv.Key);
							m_OldRefIdNewRefId.Add(kv.Key, oldInstr.RefId);
						}

						foreach (var item in kv.Value)
                        {
							if (!updatedInstance.Contains(item.InstanceToUpdateInfo.InstanceIdentRefId))
							{
								((InstanceToUpdateInfoClass)item.InstanceToUpdateInfo).InstructionIdentRefId = oldInstr.RefId;
								IInstanceToUpdateInfo newInstanceToUpdateInfo = new InstanceToUpdateInfoClass
								{
									InstanceIdentRefId = item.InstanceToUpdateInfo.InstanceIdentRefId,
									InstructionIdentRefId = item.InstanceToUpdateInfo.InstructionIdentRefId,
									NetId = xRef.NetId,
									UId = xRef.UId
								};

								if (updateObj.UpdateInstanceFromInstanceUpdateInfo(newInstanceToUpdateInfo))
									updatedInstance.Add(item.InstanceToUpdateInfo.InstanceIdentRefId);
							}
						}

						oldInstr.DeleteLocation(xRef.NetId, xRef.UId);


						// When the temp location was the last usage, the temp instruction
						// disappears. A solid instruction is then created at every original
						// location with that usage's own values, and the mapping is pointed at it.
						if (identManagerInternal.Get(oldInstr.RefId) == null)
                        {
							// Create a new instruction in the, in step 4 removed, location to replace the temp instruction as new instructoion instead of the old.
							// This is need so we can delete the old location from the temp instruction
							m_OldRefIdNewRefId.Remove(kv.Key);
							var updatedInstr = CreateInstruction(versionId, identManagerInternal);
							foreach(var item in kv.Value)
                            {
								var usg = updatedInstr.GetInstructionUsageForLocation(item.InstanceToUpdateInfo.NetId, item.InstanceToUpdateInfo.UId);
								usg.TemplateValueHandler.SetTemplateValues(item.TemplateValues);
								usg.PrivateCompilerSelector.SetPrivateCompilerSelector(item.PrivateCompilerSelector);
							}

							m_OldRefIdNewRefId.Add(kv.Key, updatedInstr.RefId);
						}
					}
				}

				// Operand update infos from adapting the idents are keyed by compile unit RefID.
				// They are applied before UpdateAllCalls runs on each unit.
				var m_CheckResults = ((IIdentManagerExternal)identManagerInternal).CheckIdents();
				IDictionary<int, List<OperandUpdateInfo>> m_OperandUpdateInfo = new Dictionary<int, List<OperandUpdateInfo>>();
				if (m_CheckResults.Count > 0)
				{
					m_OperandUpdateInfo = ((IIdentManagerExternal)identManagerInternal).AdaptIdents(m_CheckResults);
				}

				if (m_Block.HasCompileUnits)
                {	
					foreach(ICompileUnitInternal cu in m_Block.CompileUnits)
					{
						var operandUpdateFlag = false;
						if (m_OperandUpdateInfo.ContainsKey(cu.RefID))
						{
							cu.Update(m_OperandUpdateInfo[cu.RefID].ToArray());
							operandUpdateFlag = true;
						}

						var isModified = false;
						var updateAllResult = cu.UpdateAllCalls(CallUpdateType.Update, this, out isModified);

						// The caller's list may be null. A unit is added only once, even across
						// repeated calls.
						if ((isModified || operandUpdateFlag) && modifiedCompileUnit != null && !modifiedCompileUnit.Contains(cu.RefID))
						{					
							modifiedCompileUnit.Add(cu.RefID);
						}
						// A failing unit does not stop the loop. The remaining units are still
						// updated, and the method returns false.
						if (!updateAllResult)
							result = false;

					}
                }
			}

			return result;
		}

		/// <summary>
		/// Create a solid instruction for the specified version identifier.
		/// </summary>
		/// <param name="versionId">The version identifier.</param>
		/// <param name="identManager">The ident manager.</param>
		/// <param name="xRef">The x reference.</param>
		/// <returns></returns>
		private IInstruction CreateInstruction(PlcLibElementVersionId versionId, IIdentManager identManager, CrossRefLocation? xRef = null)
        {
			// The library element with this version is copied into the PLC. Without xRef the
			// instruction is created with no usage location, and the usages are added afterwards
			// by location.
			var plcibi = (VelvoTroLibInstruction)((ITargetInfoProvider)m_Block).PLC.PlcLibrary.CopyToPlc((LookupCriteria)versionId, null);
			var instruction = identManager.IdentFactory.CreateInstruction(xRef, plcibi);

			return instruction;

		}

		/// <summary>
		/// A Delegate fot the Ident Manager notifification
		/// </summary>
		/// <param name="notificationType">Type of the notification.</param>
		/// <param name="identChangeTypes">The ident change types.</param>
		/// <param name="identChanges">The ident changes.</param>
		private void IdentChangedNotificationHandler(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
		{
			if (identChanges != null)
			{
				IEnumerable<MergedIdents> mergedIdents = identChanges.GetMergedIdents(m_NotificationServiceIdentCookie);
				// Every deleted RefId of a merge is mapped to the merge target, so later passes
				// resolve the deleted instruction to its replacement.
				foreach (var mI in mergedIdents)
					foreach (var d in mI.DeletedIdentRefId)
						m_OldRefIdNewRefId[d] = mI.TargetIdentRefId;
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">
		///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		private void Dispose(bool disposing)
		{
			// Repeated Dispose calls do nothing after the first.
			if (m_Disposed)
				return;

			if (disposing)
			{
				UnregisterForIdentChangedEvents();
			}

			m_Disposed = true;

		}
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
