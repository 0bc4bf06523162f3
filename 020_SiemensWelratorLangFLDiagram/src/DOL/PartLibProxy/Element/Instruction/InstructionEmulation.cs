/*
 * Serves as a plain data carrier for an FBD instruction. The instruction library builds one from
 * an internal gate, and the instruction XML reader builds one from a PartElement node, which
 * leaves the gate unset. Identity, name, display text and parameter lists are stored as given, and
 * null strings and lists read back as empty values. The capability queries forward to the internal
 * gate when one is attached and otherwise answer false, so a deserialized instruction reports no
 * auto mode, ENO deactivation or element comment support until a gate is assigned.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Diagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Resolve;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.CodeGeneratorLib;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction
{
    /// <summary>
    /// Default representation for FBD instructions
    /// </summary>
    internal class InstructionEmulation : IFLDInstruction
    {
        #region private members

        private Guid m_VersionId = Guid.Empty;
        private Guid m_LibraryObjectId = Guid.Empty;
        private string m_Name = string.Empty;
        private string m_DisplayString = string.Empty;
        /// <summary>
        /// Both lists stay null until they are set or first read; the getters then store a
        /// zero-length array, which is fixed-size, so callers must assign a new list instead of
        /// calling Add.
        /// </summary>
        private IList<TemplateParameter> m_TemplateParameterInfo;
        private IList<ILibraryParameterInfo> m_LibraryParameterInfo;
        private bool m_EnEno;

        // Will be set when created via FLDInstructionLib.GetFLDInstruction().
        // If the instruction has been deserialized it stays unset.
        private IFLDInternalGate m_InternalGate;

        #endregion private members

        #region public properties

        public Guid VersionId
        {
            get
            {
                return m_VersionId;
            }
            set
            {
                m_VersionId = value;
            }
        }

        public Guid LibraryObjectId
        {
            get
            {
                return m_LibraryObjectId;
            }
            set
            {
                m_LibraryObjectId = value;
            }
        }

        public IList<TemplateParameter> TemplateParameterInfo
        {
            get
            {
                if (m_TemplateParameterInfo == null)
                {
                    m_TemplateParameterInfo = new TemplateParameter[0];
                }
                return m_TemplateParameterInfo;
            }
            set
            {
                m_TemplateParameterInfo = value;
            }
        }

        /// <summary>
        /// No template value handler or implementation is provided; both getters always return
        /// null.
        /// </summary>
        public ITemplateValueHandler TemplateValueHandler
        {
            get
            {
                return null;
            }
        }

        public IInstructionImplementation Implementation
        {
            get
            {
                return null;
            }
        }

        public IList<ILibraryParameterInfo> LibraryParameterInfo
        {
            get
            {
                if (m_LibraryParameterInfo == null)
                {
                    m_LibraryParameterInfo = new ILibraryParameterInfo[0];
                }
                return m_LibraryParameterInfo;
            }
            set
            {
                m_LibraryParameterInfo = value;
            }
        }

        /// <summary>
        /// Starts false; the instruction library also creates instructions with false, and the XML
        /// format neither writes nor reads this value.
        /// </summary>
        public bool EnEno
        {
            get
            {
                return m_EnEno;
            }
            set
            {
                m_EnEno = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name ?? string.Empty;
            }
            set
            {
                m_Name = value;
            }
        }

        public string DisplayString
        {
            get
            {
                return m_DisplayString ?? string.Empty;
            }
            set
            {
                m_DisplayString = value;
            }
        }

        public IFLDInternalGate InternalGate
        {
            get
            {
                return m_InternalGate;
            }
            set
            {
                m_InternalGate = value;
            }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Returns the same text as DisplayString; the XML writer uses it as the Name attribute,
        /// and the instruction library lower-cases it to build the dictionary key.
        /// </summary>
        public string Display()
        {
            return m_DisplayString ?? string.Empty;
        }

        /// <summary>
        /// False when no gate is attached, otherwise the gate's answer for the given target and
        /// language.
        /// </summary>
        public bool IsAutoModeSupported(FLDTarget fldTarget, ProgrammingLanguage language)
        {
            return m_InternalGate != null && m_InternalGate.IsAutoModeSupported(fldTarget, language);
        }

        public bool IsEnoDeactivationSupported(FLDTarget fldTarget, ProgrammingLanguage language)
        {
            return m_InternalGate != null && m_InternalGate.IsEnoDeactivationSupported(fldTarget, language);
        }

        public bool IsElementCommentSupported()
        {
            // The field is read once so that the null test and the flag test see the same gate;
            // support requires the IsComact bit to be set.
            IFLDInternalGate internalGate = m_InternalGate;
            return internalGate != null && (internalGate.Flags & FLDInternalGateFlag.IsComact) == FLDInternalGateFlag.IsComact;
        }

        #endregion public methods
    }
}
