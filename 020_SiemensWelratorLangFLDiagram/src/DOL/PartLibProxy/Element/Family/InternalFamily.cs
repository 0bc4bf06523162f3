/*
 * Holds the data of one family for the part library as four settable fields, with plain get/set
 * properties and no validation. FamilyToInternalFamily fills an instance from an IFLDFamily.
 * FamilyXmlWriter reads it back through IFLDInternalFamily to write the FLDInternalFamily XML.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using System.Collections.Generic;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family
{
    /// <summary>
    /// Represents the Family XML format for PartLibrary use
    /// </summary>
    class InternalFamily : IFLDInternalFamily
    {
        string m_FamilyName;
        /// <summary>
        /// Written under GenericInterface; the writer treats null and empty arrays alike.
        /// </summary>
        Ident.TemplateParameter[] m_TemplateVariables;
        IInternalFamilyLibraryParameterInfo[] m_LibraryParameterInfo;
        /// <summary>
        /// Keyed by target name, which the writer emits as the Name of each Target element; null
        /// and empty both mean no PlcArray.
        /// </summary>
        IDictionary<string, IInternalFamilyLibraryParameterInfo[]> m_LibraryParameterInfoTargetOverride;

        public InternalFamily()
        { }

        public string FamilyName
        {
            get
            {
                return m_FamilyName;
            }
            set
            {
                m_FamilyName = value;
            }
        }

        public Ident.TemplateParameter[] TemplateVariables
        {
            get
            {
                return m_TemplateVariables;
            }
            set
            {
                m_TemplateVariables = value;
            }
        }

        public IInternalFamilyLibraryParameterInfo[] LibraryParameterInfo
        {
            get
            {
                return m_LibraryParameterInfo;
            }
            set
            {
                m_LibraryParameterInfo = value;
            }
        }

        public IDictionary<string, IInternalFamilyLibraryParameterInfo[]> LibraryParameterInfoTargetOverride
        {
            get
            {
                return m_LibraryParameterInfoTargetOverride;
            }
            set
            {
                m_LibraryParameterInfoTargetOverride = value;
            }
        }
    }
}
