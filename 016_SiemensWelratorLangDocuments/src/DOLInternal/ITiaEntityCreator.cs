/*
 * Contract for creating blocks in a target folder, each returned as an IIECPLObject. Every creator
 * takes the block name, an attribute collection, the feedback logger and a namespace name.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Documents.DOL;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    internal interface ITiaEntityCreator
    {
        /// <summary>
        /// Code blocks and data blocks also take a BlockClass to pick their kind.
        /// </summary>
        IIECPLObject CreateCodeBlock(ICoreObject targetFolder, string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, string namespaceName, BlockClass blockType);

        /// <summary>
        /// Data types take no BlockClass, unlike the other two creators.
        /// </summary>
        IIECPLObject CreateDataType(ICoreObject targetFolder, string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, string namespaceName);

        IIECPLObject CreateDataBlock(ICoreObject targetFolder, string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, string namespaceName, BlockClass blockType);
    }
}
