using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Inserts block calls and collects the instance data they need. The "Jany" methods show
    /// dialogs for that data and process the results; polymorphic blocks have their own methods.
    /// </summary>
    public interface ICallHandling : ITemplateParameterHelper
    {
        /// <summary>
        /// Creates a boxcall of an predictive block an places it onNetwork.<br>
        /// For use by console commands without a selected core object<br>
        /// - a block will be created by a new new Generic block by use of the IBlockFactory from IWorkingContext<br>
        /// - a BlockInterface will be created by copying the his of the productive block or faking it if the block doesn’t exist.<br>
        /// - the same is true for a new multiinstance as preparation for the update.<br>
        /// </summary>
        /// <param name="network">the network to store the boxcall.</param>
        /// <param name="uId">Network uid where the boxcall should be placed</param>
        /// <param name="calleeRefId">the refid of the productive block to be called.<br>
        /// (This can be set to maxRefId+1 for non existing blocks on opening 
        /// and to a new refId of created predictive blocks.</param>
        /// <param name="instanceName">name of the instance DB
        /// Polymorphic blocks must not be called with this member function => use 
        /// ProcessPolymorphicBox(see bellow)   instead
        /// </param>
        /// <param name="instanceMode"><seealso cref="InstanceModeType"/></param>
        /// <param name="instanceRefId">(inout) RefId of the productive multi instance (output of this method).<br>
        /// (local variable to be provided by calling method) .</param>
        /// <param name="autoBlockNumber">if calltype is "instance call" . If the block number dialog should be active.
        /// This is encoded in the call type. <see cref="InstanceModeType.InstanceOfAutoNumber"/></param>
        /// <param name="blockNumber">block number</param>
        /// <param name="sessionData">Refers to a <seealso cref="ICallHandlingExtensionSession"/>. Output parameter, otherwise null.</param>
        /// <param name="canCreateIdents"></param>
        Automation.CommonServices.IMessageCell ProcessJanyInfo(IIdentification network,int uId,int calleeRefId,string instanceName,string namespaceName,InstanceModeType instanceMode,bool autoBlockNumber,int blockNumber, bool canCreateIdents, ref int instanceRefId, object sessionData);

        /// <summary>
        /// Same as ProcessCallInfo(except for ReferRefId). For use with polymorphic blocks.<br>
        /// instanced productive callee should exist otherwise the fctRefId will be replaced by the RefId of a predictive instance.<br>
        /// => polymorphic boxcalls with cattribute instaceofnew mustn’t be called.
        /// </summary>
        /// <param name="network">network to store the boxcall.</param>
        /// <param name="uId">uId of inserted boxcall.</param>
        /// <param name="genericTypeRefId">refId of polymorphic complex dummy.<br>
        /// <seealso cref="IComplexDummies.IsComplexDummy(IIdentification)"/></param>
        /// <param name="instanceName">name of the instance DB - Polymorphic blocks must not be called with this member function => use 
        /// ProcessPolymorphicBox(see bellow)   instead</param>
        /// <param name="instanceMode"><seealso cref="InstanceModeType"/></param>
        /// <param name="instanceRefId">(inout) RefId of the productive multi instance (output of this method).<br>
        /// (local variable to be provided by calling method)</param>
        /// <param name="blockNumber">block number</param>
        /// <param name="canCreateIdents"></param>
        IMessageCell ProcessPolymorphicInfo(IIdentification network, int genericTypeRefId, TemplateParameterNamesAndValues templateParameterNamesAndValues, string instanceName, string namespaceName, InstanceModeType instanceMode, int blockNumber, int uId, bool canCreateIdents, ref int instanceRefId, bool triggeredByTypeSwitch);

        /// <summary>
        /// Indicates if JobData information is expected at all.
        /// </summary>
        /// <param name="calleeRefId">referId</param>
        /// <returns></returns>
        bool CanShowJanyDialogforPolymorphicBox(int genericTypeRefId, TemplateParameterNamesAndValues templateParameterNamesAndValues);

        /// <summary>
        /// Opens the JobDataDialog 
        /// </summary>
        /// <param name="calleeRefId">Reference id of the callee</param>
        /// <param name="preselectedMode">Immediately opens this instanceMode and disables the selection. If the mode is unknown
        /// -instance mode is taken from property , -or if this fails bu sanme symbol</param>
        /// <param name="instanceName"></param>
        /// <returns></returns>
        bool ShowJanyDialog(int calleeRefId, InstanceModeType preselectedMode, ref string instanceName, ref string namespaceName, out InstanceModeType instanceMode, out bool autoBlockNumber, out int blockNumber, bool allowLocal, out Object sessionData);

        /// <summary>
        /// ShowJanyForPolymorphicInfo can only be used with polymorphic blocks<br>
        /// ShowJanyForPolymorphicInfo will create a predictive copy of an instanced callee.<br>
        /// If there is no existing productive instance which fits. property no. 4 is invalidated<br>
        /// Polymorphic valid instance<br>
        /// ( 1-same no of inputs ; 2- same position of inouts; 3 - same position outputs)<br>
        /// Without an valid instance no. 4 propety will be disabled and will be renamed to "instance of deleted"<br>
        /// Calltypes Call and MultiInstanceCall cannot be used and will be invalidated.
        /// </summary>
        /// <param name="calleeRefId">RefId of the instanced generic block</param>
        /// <param name="autoBlockNumber">(inout) If the block number dialog should be active.
        /// When called without the control the block type will be checked => if"InstanceOfNew"
        /// dialog will be active by default(icw - stl). </param> 
        /// <param name="instanceName">OUT <see cref="Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal.GetNewRefId"/></param>                                      
        /// <param name="blockNumber">OUT blocknumber</param>
        /// <returns></returns>
        bool ShowJanyForPolymorphicInfo(int genericTypeRefId, InstanceModeType preselectedMode, TemplateParameterNamesAndValues templateParameterNamesAndValues, ref string instanceName, ref string namespaceName, out InstanceModeType instanceMode, out int blockNumber, bool allowLocal);

        /// <summary>
        /// alloweds to collect all identmerges occurring in a certain context.
        /// The identMerges are reported back to the caller via reference in the identMerges parameter.
        /// </summary>
        /// <param name="identManager">The ident manager to collect identMerges from</param>
        /// <param name="identMerges">A list to fill with all ident merger within the context.</param>
        /// <returns>An object to be disposed to end the identMerge collection.</returns>
        IDisposable CollectIdentMerges(IIdentManagerExternal identManager, IList<MergedIdents> identMerges);
        
        /// <summary>
        /// Creates the dialog that updates calls within the given compile unit.
        /// </summary>
        IUpdateCallDialog CreateUpdateCallDialog(ICompileUnit compileUnit);
    }
}
