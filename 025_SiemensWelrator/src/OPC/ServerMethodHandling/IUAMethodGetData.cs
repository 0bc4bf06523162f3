using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    /// <summary>
    /// Provides data to export an Adpd/Uadp-Method-Element like:
    /// <UadpMethod Pre="true" Post="true" Execute="true" OverlayMaster="true" OdsIndex="11529" DefaultValue="0" AccessRights="ReadWrite" Description="">
    ///    <Comment />
    ///    <CallbackBlock In="UAMethod_InParameters" PreProcess="OPC_UA_ServerMethodPre" PostProcess="OPC_UA_ServerMethodPost" Out="UAMethod_OutParameters" />
    /// </UadpMethod>
    /// </summary>
    public interface IUAMethodGetData
    {
        /// <summary>
        /// Returns true if this is a valid definition for UAMethods, means that user variables OPC_UA_ServerMethodPre/OPC_UA_ServerMethodPost exists.<br/>
        /// Export should be executed by caller (e.g. <see cref="IUAMethodDataCollector"/>) if true.
        /// </summary>
        bool IsMethodDefinitionValid { get; }
        /// <summary>
        /// By returning an additional variable, you can override the state of "Pre" which is indirectly forced by "CheckDefinition".<br/>
        /// In this case a modified instance of the given Pre variable will be needed.<br/>
        /// Return null if the pre variable should be exported without modifications.
        /// </summary>
        /// <param name="commandArgs">Additional arguments which will only be known once the export is executed.</param>
        IStructureItem GetMethodInput(NameObjectCollection commandArgs);
        /// <summary>
        /// By returning an additional variable, you can override the state of "Post" which is indirectly forced by"CheckDefinition".<br/>
        /// In this case a modified instance of the given Post variable will be needed.<br/>
        /// Return null if the post variable should be exported without modifications.
        /// </summary>
        /// <param name="commandArgs">Additional arguments which will only be known once the export is executed.</param>
        IStructureItem GetMethodOutput(NameObjectCollection commandArgs);
        /// <summary>
        /// Returns a block name to be overwritten.<br/>
        /// Return null if the block name should be exported without modifications.
        /// </summary>
        string BlockName { get; }
    }
}
