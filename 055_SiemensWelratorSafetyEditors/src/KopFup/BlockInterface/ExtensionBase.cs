/*
 * Checks whether a block's interface section is locked. This is the case when a code block's
 * Input, Output or InOut section is involved and the block has at least one object linked through
 * the MainSafetyToRuntimegroupInfos relation. In that case the method returns true, and the caller
 * gets an error ClientInfo to hand back unchanged to the editor.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    internal class ExtensionBase
    {
        protected bool IsMainSafety(ICoreObject block, Section section, out ClientInfo clientInfo)
        {
            // clientInfo starts as Success, so callers still get a defined value when the method
            // returns false.
            clientInfo = ClientInfo.Success;

            if (section == Section.Input || section == Section.Output || section == Section.InOut)
            {
                if (block.IsTypeOf(typeof(CodeBlockData)))
                {
                    // The collection is disposed right after counting, and any non-zero count
                    // locks the section.
                    using (ICoreObjectCollection collection = block.GetLinkedObjects(RuntimegroupInfo.InRelations.MainSafetyToRuntimegroupInfos))
                    {
                        if (collection.Count != 0)
                        {
                            clientInfo = new ClientInfo("FeedbackFCompiler", "S7FCO_ERR_NO_INTERFACE_FOR_UPPER_FPROXY_ALLOWED", Siemens.Welrator.PlcLanguages.Public.BlockInterface.ExtensionReturnCode.Error);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
