/*
 * Carries the data the family XML adds to a library parameter: pin direction, cardinality text,
 * the code-generation map and the cross-reference access kind. Name, Type and the other members
 * the mapper sets come from LibraryParameterInfoEmulation.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family
{
    class InternalFamilyLibraryParameterInfo: LibraryParameterInfoEmulation, IInternalFamilyLibraryParameterInfo
    {
        /// <summary>
        /// Undefined is left out of the XML.
        /// </summary>
        PinDirection m_PinDirection;
        string m_Cardinality;
        /// <summary>
        /// Keys are FragmentType names and values are method names; the writer parses the keys
        /// case-insensitively.
        /// </summary>
        IDictionary<string, string> m_CodeGeneration;
        /// <summary>
        /// Nullable, so a missing access kind can be told apart and omitted from the XML.
        /// </summary>
        CrossRefAccessKind? m_AccessKind;

        public InternalFamilyLibraryParameterInfo()
        { }

        public PinDirection PinDirection
        {
            get
            {
                return m_PinDirection;
            }
            set
            {
                m_PinDirection = value;
            }
        }

        public string Cardinality
        {
            get
            {
                return m_Cardinality;
            }
            set
            {
                m_Cardinality = value;
            }
        }

        public IDictionary<string, string> CodeGeneration
        {
            get
            {
                return m_CodeGeneration;
            }
            set
            {
                m_CodeGeneration = value;
            }
        }

        public CrossRefAccessKind? AccessKind
        {
            get
            {
                return m_AccessKind;
            }
            set
            {
                m_AccessKind = value;
            }
        }
    }
}
