/*
 * Collects the attribute key/value pairs for the head of a code block's export and formats them
 * with StringFormater.FormateAttributes. PrepareContent runs a fixed sequence of steps. The header
 * title and comment use the resource content, the block number is added only for function blocks
 * and functions, and each remaining step adds its key only when its condition holds. Flag
 * attributes are written as "TRUE" and left out entirely when they do not apply.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Variables;
using Siemens.Welrator.Lang.Blocks.Documents.Common;
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class CodeblockAttributesBuilder : IecplObjectAttributesBuilder
    {
        public CodeblockAttributesBuilder(IIECPLObject businessLogicObject) : base(businessLogicObject)
        {
        }

        public override string PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            // Only the title and comment steps receive the resource content; the later steps read
            // only the block.
            AddHeaderTitle(resourceDocumentContent);
            AddHeaderComment(resourceDocumentContent);
            if (BusinessLogicObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock || BusinessLogicObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function)
            {
                AddBlockNumber();
            }
            AddIECCheckAttribute();
            AddFailSafeAttribute();
            AddSymbolicAttribute();
            AddUnitAttribute();
            AddBlockHeaderAttributes();
            AddLanguageAttribute();
            AddSetENOAutomatically();
            AddEditorMode();
            return StringFormater.FormateAttributes(AttributeDictionary);
        }

        void AddFailSafeAttribute()
        {
            // Added only for failsafe objects.
            if (InternalUtilities.IsFailsafeObject(BusinessLogicObject.CoreObject))
            {
                AttributeDictionary.Add(DocumentConstants.FailSafe, "TRUE");
            }
        }

        void AddIECCheckAttribute()
        {
            // Requires a CodeBlockBase with the ExportIECCheck block attribute set; other object
            // types never get this key.
            if (BusinessLogicObject is CodeBlockBase && ((CodeBlockBase)BusinessLogicObject).GetBlockAttribute(BlockAttribute.ExportIECCheck))
            {
                AttributeDictionary.Add(DocumentConstants.IECCheck, "TRUE");
            }
        }

        void AddEditorMode()
        {
            ProgrammingLanguage blockLanguage = BusinessLogicObject.CoreObject.GetBlockLanguage();
            // A textual interface view exports the combined mode "[BRIVOBEX,TextualInterface]"; a plain
            // BRIVOBEX block exports just "BRIVOBEX"; other languages export no editor mode.
            if (PLInternal.BlockInterface.Utilities.IsTextualInterfaceSupported(BusinessLogicObject) && PLInternal.BlockInterface.Utilities.IsTextualView(BusinessLogicObject))
            {
                const string editorMode = "[" + DocumentConstants.BrivobexLanguage + "," + DocumentConstants.TextualInterface + "]";
                AttributeDictionary.Add(DocumentConstants.EditorMode, editorMode);
            }
            else if (blockLanguage == ProgrammingLanguage.BRIVOBEX)
            {
                AttributeDictionary.Add(DocumentConstants.EditorMode, DocumentConstants.BrivobexLanguage);
            }
        }

        void AddLanguageAttribute()
        {
            ProgrammingLanguage blockLanguage = BusinessLogicObject.CoreObject.GetBlockLanguage();
            string language = blockLanguage.ToString();
            // Only LAD and FBD families produce output, and any variant is normalised to "LAD" or
            // "FBD". Other languages add no key, and the computed language string is then not
            // written.
            if (ProgrammingLanguageExtensions.IsAnyLAD(blockLanguage))
            {
                language = DocumentConstants.LadLanguage;
                AttributeDictionary.Add(DocumentConstants.PreferredLanguage, language);
            }
            else if (ProgrammingLanguageExtensions.IsAnyFBD(blockLanguage))
            {
                language = DocumentConstants.FbdLanguage;
                AttributeDictionary.Add(DocumentConstants.PreferredLanguage, language);
            }
        }

        private void AddSetENOAutomatically()
        {
            // The cast throws when the object is not an IBlock. A null settings object adds
            // nothing.
            var settings = ((IBlock)BusinessLogicObject).GetCompilerSettings();
            if (settings != null)
            {
                bool isSettingOn;
                // The key is the enum name joined with the suffix,
                // "BRIVOBEX.SetFlagAutomatically". A missing value, text bool.TryParse cannot
                // parse, or "False" all leave the attribute out.
                if(bool.TryParse(settings.Get(ProgrammingLanguage.BRIVOBEX + ".SetFlagAutomatically"),out isSettingOn))
                {
                    if (isSettingOn)
                    {
                        AttributeDictionary.Add(DocumentConstants.S7AutoSetENO, "TRUE");
                    }
                }
            }
        }
    }
}
