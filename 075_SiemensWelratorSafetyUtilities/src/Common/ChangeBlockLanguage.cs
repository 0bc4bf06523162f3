/*
 * Converts a block, found through its core object, to another programming language inside an
 * updatable ident-manager registration. For code blocks, each compile unit is first moved off an
 * SCG variant to its plain language and converted, and then the block itself is converted. After
 * that the block's Language is set and its attributes are refreshed with the safety flag. The call
 * returns false, with nothing set, for a code block asked to become OB or FB and for a data block
 * asked to become anything else. When no block is found it returns true and changes nothing.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInterface.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Utilities.BusinessLogic;
using BlockLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    public class ChangeBlockLanguage : IChangeBlockLanguage
    {
        public bool ChangeLanguage(ICoreObject coreObject, ProgrammingLanguage lang, bool subtypeSafety)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // The blocks and units take the block handling's languages; the model's carry the same numbers.
            var language = (BlockLanguage)lang;
            if (IecplUtilities.GetBusinessLogicBlock(coreObject) is IBlock businessLogicBlock)
            {
                // The registration is disposed when control leaves this block, including on each
                // early false return.
                using (
                    businessLogicBlock.IdentManager.Register(IdentManagerRegisterMode.Updatable))
                {
                    if (businessLogicBlock is ICodeBlock codeB)
                    {
                        if (language == BlockLanguage.OB || language == BlockLanguage.FB)
                        {
                            return false;
                        }

                        foreach (ICompileUnit unit in ((IBlock)codeB).CompileUnits)
                        {
                            Change2StandardLanguage(unit);
                            unit.ConvertTo(language, false);
                        }

                        codeB.ConvertTo(language);
                    }

                    if (businessLogicBlock is IDataBlock && language != BlockLanguage.OB && language != BlockLanguage.FB)
                    {
                        return false;
                    }

                    businessLogicBlock.Language = language;
                    BusinessLogicUtilities.SetBlockAttributes(businessLogicBlock.CoreObject, subtypeSafety);
                }
            }
            return true;
        }

        /// <summary>
        /// Maps SCG_LAD, SCG_STL and SCG_FBD to LAD, STL and FBD and leaves any other language as
        /// it is, so each unit's ConvertTo starts from a plain language.
        /// </summary>
        private void Change2StandardLanguage(ICompileUnit unit)
        {
            switch (unit.ProgrammingLanguage)
            {
                case BlockLanguage.SCG_LAD:
                    unit.ProgrammingLanguage = BlockLanguage.LAD;
                    break;
                case BlockLanguage.SCG_STL:
                    unit.ProgrammingLanguage = BlockLanguage.STL;
                    break;
                case BlockLanguage.SCG_FBD:
                    unit.ProgrammingLanguage = BlockLanguage.FBD;
                    break;
            }
        }
    }
}
