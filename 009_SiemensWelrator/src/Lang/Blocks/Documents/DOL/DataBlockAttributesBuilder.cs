/*
 * Collects a data block's declaration attributes into the dictionary inherited from the base
 * builder and renders them with StringFormater as one brace-wrapped attribute list. PrepareContent
 * runs a fixed sequence: header title and comment first (these receive the shared resource
 * content), then block number, fail-safe, unit, symbolic, header and standard-retain entries. Only
 * then does it format the whole dictionary.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class DatablockAttributesBuilder : IecplObjectAttributesBuilder
    {
        internal DatablockAttributesBuilder(IIECPLObject businessLogicObject) : base(businessLogicObject)
        {
        }

        public override string PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            AddHeaderTitle(resourceDocumentContent);
            AddHeaderComment(resourceDocumentContent);
            AddBlockNumber();
            AddFailSafeAttribute();
            AddUnitAttribute();
            AddSymbolicAttribute();
            AddBlockHeaderAttributes();
            AddStandardRetainAttribute();

            return StringFormater.FormateAttributes(AttributeDictionary);
        }

        private void AddFailSafeAttribute()
        {
            bool isFailsafe = InternalUtilities.IsFailsafeObject(BusinessLogicObject.CoreObject);

            // The S7_Safety entry is written only for fail-safe objects, so standard blocks carry
            // no safety attribute at all.
            if (isFailsafe)
            {
                AttributeDictionary.Add("S7_Safety", "True");
            }
        }

        private void AddStandardRetainAttribute()
        {
            var isetAttributeData =
                    BusinessLogicObject.CoreObject.GetAttributeSet(typeof(IExpandoInformationData), false) as IGenericAttributeSet;
            var nonRetain = isetAttributeData?.GetAttribute("NonRetain");
            // No entry is written when the expando attribute set or its NonRetain value is absent.
            if (nonRetain != null)
            {
                // The stored flag is inverted: NonRetain true is written as "FALSE" and NonRetain
                // false as "TRUE".
                AttributeDictionary.Add("S7_StandardRetain",
                    (bool)nonRetain ? "FALSE" : "TRUE");
            }
        }
    }
}
