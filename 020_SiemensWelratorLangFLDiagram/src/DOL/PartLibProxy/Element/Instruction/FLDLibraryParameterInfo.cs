/*
 * Holds one FLD library parameter description and adds a template reference operation string to
 * what LibraryParameterInfoEmulation supplies; the instruction library fills it from an internal
 * gate, the XML reader from a Parameter element.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction
{
    internal class FLDLibraryParameterInfo : LibraryParameterInfoEmulation, IFLDLibraryParameterInfo, ILibraryParameterInfo
    {
        private string m_TemplateReferenceOperation;

        #region public properties

        public string TemplateReferenceOperation
        {
            get
            {
                // Never returns null: an unset or null value reads back as an empty string, and
                // the XML writer then omits the TemplateOperation attribute.
                return m_TemplateReferenceOperation ?? string.Empty;
            }
            set
            {
                m_TemplateReferenceOperation = value;
            }
        }

        #endregion public properties
    }
}
