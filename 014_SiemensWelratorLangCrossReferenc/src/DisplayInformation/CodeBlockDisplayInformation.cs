/*
 * Display entry for a code block. The constructor reads the primary object's general block source
 * data and loads the compiler description service once. The overrides use these to build the
 * address and the object type text, and the comment comes from GetBlockComment.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public class CodeBlockDisplayInformation : CoreObjectDisplayInformation
    {
        #region Attributes

        private readonly ICoreObject m_CodeObject;
        private readonly IGeneralBlockSourceData m_BlockSourceDataAttributes;
        private readonly ICompilerDescriptionPlugIn m_CompilerDescriptionPlugIn;

        #endregion

        #region Construction

        public CodeBlockDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
            : base(workingContext, hierarchyObject)
        {
            m_CodeObject = HierarchyObject.GetPrimaryObject();
            // The null check in GetAddress covers the case where no such attribute set is
            // returned.
            m_BlockSourceDataAttributes =
                (IGeneralBlockSourceData) m_CodeObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false);
            m_CompilerDescriptionPlugIn =
                WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService") as ICompilerDescriptionPlugIn;
        }

        #endregion

        public override string GetAddress()
        {
            if (m_BlockSourceDataAttributes != null)
            {
                // Joins a percent sign, the block type and the number, so a block type that prints
                // as FB with number 1 gives %FB1.
                return $"%{m_BlockSourceDataAttributes.BlockType}{m_BlockSourceDataAttributes.Number}";
            }

            return "";
        }

        public override MultiLanguageString GetObjectType()
        {
            MultiLanguageString codeObjectBrowsableType = ((IBrowsable) m_CodeObject).GetBrowsableType().GetLocalizedTypeName(false);
            MultiLanguageString codeObjectProgrammingLanguage = m_CompilerDescriptionPlugIn.GetProgrammingLanguageString(m_CodeObject);
            // Joins the programming language and the localized browsable type name with a hyphen,
            // with the language first.
            return codeObjectProgrammingLanguage + new MultiLanguageString("-") + codeObjectBrowsableType;
        }
        
        public override MultilingualText GetComment()
        {
            return GetBlockComment();
        }
    }
}
