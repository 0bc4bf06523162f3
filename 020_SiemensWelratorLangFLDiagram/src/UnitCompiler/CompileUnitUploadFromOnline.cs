using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.XMLImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    /// <summary>
    /// Applies merged operand changes from an online upload to a compile unit's network and debug
    /// data, then checks and stores them. Protected units accept only uploads without reference
    /// changes, and their network XML is stored unchanged.
    /// </summary>
    class CompileUnitUploadFromOnline
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IWorkingContext m_WorkingContext;
        private readonly IFLDUnitCompilerForUploadFromOnline m_FLDUnitCompilerForUploadFromOnline;
        private readonly IIdentManager m_IdentManager;

        public CompileUnitUploadFromOnline(ICompileUnit compileUnit, IWorkingContext workingContext, IIdentManager identManager,
            IFLDUnitCompilerForUploadFromOnline fLDUnitCompilerForUploadFromOnline)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            if (fLDUnitCompilerForUploadFromOnline == null)
                throw new ArgumentNullException("fLDUnitCompilerForUploadFromOnline");
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            m_CompileUnit = compileUnit;
            m_WorkingContext = workingContext;
            m_FLDUnitCompilerForUploadFromOnline = fLDUnitCompilerForUploadFromOnline;
            m_IdentManager = identManager;
        }

        private ICompileUnit CompileUnit { get { return m_CompileUnit; } }

        /// <summary>
        /// Resolved on every access from the working context, so no service instance is cached
        /// here.
        /// </summary>
        private IFeedbackService FeedbackService { get { return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(m_WorkingContext); } }

        private IIdentManager IdentManager { get { return m_IdentManager; } }

        private Boolean UpdateXml(XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            return m_FLDUnitCompilerForUploadFromOnline.UpdateXml(xmlDocument, operandUpdateInfos);
        }

        private Boolean MergedIdentListContainsRefIdChanges(IList<OperandUpdateInfo> mergedIdents)
        {
            return m_FLDUnitCompilerForUploadFromOnline.MergedIdentListContainsRefIdChanges(mergedIdents);
        }

        private Boolean CheckIFR(ref String ifrXml)
        {
            return m_FLDUnitCompilerForUploadFromOnline.CheckIFR(ref ifrXml);
        }

        /// <summary>
        /// Apply the merged idents to the XML. Perform a final check on the updated network
        /// </summary>
        /// <param name="netXml"></param>
        /// <param name="debugInfoXml"></param>
        /// <param name="mergedIdents"></param>
        /// <returns></returns>
        private Boolean UpdateIFR(ref String netXml, ref String debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
        {
            var result = UpdateSourceAndDebugInfoXml(ref netXml, ref debugInfoXml, mergedIdents);

            // are the resulting ifr content and diff XML ok?
            if (result && !CheckIFR(ref netXml))
            {
                // warning and error messages have been issued by CheckIFR()
                result = false;
            }

            // if updating has failed, we ensure neither network XML nor debug info XML will be written
            if (!result)
            {
                netXml = null;
                debugInfoXml = null;
            }

            return result;
        }


        private Boolean UpdateSourceAndDebugInfoXml(ref String netXml, ref String debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
        {
            // Empty network XML or an empty merge list leaves the network text unchanged. A load
            // failure throws out of this method instead of returning false.
            if (!String.IsNullOrWhiteSpace(netXml) && (mergedIdents != null) && (mergedIdents.Count > 0))
            {
                var xmlDocument = new SecureXmlDocument();
                xmlDocument.LoadXml(netXml);

                // When UpdateXml reports false, the original text is kept, and the method still
                // returns true.
                if (UpdateXml(xmlDocument, mergedIdents))
                {
                    netXml = xmlDocument.OuterXml;
                }
            }

            // Runs even when the network was skipped, so debug data can be updated on its own.
            UpdateDebugInfoXml(ref debugInfoXml, mergedIdents);

            return true;
        }

        private void UpdateDebugInfoXml(ref String debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
        {
            // mergedIdents is dereferenced without a null check here; SetIFR replaces null with an
            // empty list before this point.
            if (!String.IsNullOrWhiteSpace(debugInfoXml) && (mergedIdents.Count > 0))
            {
                // update the debug information
                debugInfoXml = DOL.Converter.ApplyIdentChangesToDebugInformation(CompileUnit, mergedIdents, debugInfoXml);
            }
        }

        /// <summary>
        /// Determine the version of the root element (InterfaceReference/DebugInfo) of the given XML document.
        /// </summary> 
        /// <param name="debugInformationXml"></param>
        /// <returns></returns>
        private static Version GetDebugInfoVersion(String debugInformationXml)
        {
            if (!String.IsNullOrEmpty(debugInformationXml))
            {
                return GetRootElementVersion(debugInformationXml);
            }
            else
            {
                return new Version(0, 0, 0, 0);
            }
        }

        private static Version GetRootElementVersion(String xml)
        {
            using (var stringReader = new StringReader(xml))
            using (XmlReader xmlReader = XmlReader.Create(stringReader))
            {
                xmlReader.MoveToContent();
                var version = xmlReader.GetAttribute("Version");
                if (version == null)
                {
                    return new Version(1, 0, 0, 0);
                }
                return new Version(version);
            }
        }

        /// <summary>
        /// Write network and debug information XML and additional data to the COMPILE_UNIT object
        /// </summary>
        /// <param name="netXml"></param>
        /// <param name="debugInformationXml"></param>
        /// <param name="additionalData"></param>
        /// <returns></returns>
        private Boolean SaveIFR(String netXml, String debugInformationXml, String additionalData)
        {
            CompileUnit.Xml = netXml;

            // The debug unit information is only created when the parent block has debug data.
            // Otherwise GetDebugUnitInformation(false) below can return null, and nothing is
            // written.
            if (!((ICodeBlock)CompileUnit.Parent).DebugBlockInformation.IsEmpty)
            {
                // lazy initialization with NULL data
                CompileUnit.GetDebugUnitInformation(true);
            }

            // Writes empty debug data too when an object already exists, so stale debug
            // information is overwritten rather than kept.
            if (!string.IsNullOrEmpty(debugInformationXml) || CompileUnit.GetDebugUnitInformation(false) != null)
            {
                CompileUnit.DebugUnitInformation.WriteFromString(debugInformationXml, GetDebugInfoVersion(debugInformationXml));
            }

            // Empty additional data leaves the stored value as is instead of clearing it.
            if (!String.IsNullOrEmpty(additionalData))
            {
                ((ICompileUnitInternal)CompileUnit).RawAdditionalInformation = additionalData;
            }

            return true;
        }

        /// <summary>
        /// Checks whether the cross-reference data matches the instructions in a network.
        /// </summary>
        /// <param name="netXml">Net to be checked.</param>
        /// <returns>True if the net is cross-reference consistent</returns>
        private Boolean CheckXRefConsistency(String netXml)
        {
            var xmlDocument = new SecureXmlDocument();
            // An empty net loads into a blank document, and TryReadXml then decides whether that
            // counts as an error.
            if (!string.IsNullOrEmpty(netXml))
            {
                xmlDocument.LoadXml(netXml);
            }

            // This scope is necessary to ensure that the new idents in the XML can be resolved
            using (IdentManager.Register(IdentManagerRegisterMode.NoLog))
            {
                // A throwaway Net built from the XML text, so the check never alters the compile
                // unit's own network.
                IFLDNet net = new Net(CompileUnit);
                if (net.Serialization.TryReadXml(xmlDocument).Error)
                {
                    return false;
                }

                // Location details are not compared, only whether references match the
                // instructions; a null result counts as inconsistent.
                var result = net.CheckXRefForFLDNet(new BaseXRefCheckConfiguration(false) { CheckLocationDetails = false });
                return result != null && result.Success;
            }
        }

        /// <summary>
        /// Get the additional information of the ICompileUnit object. The ICompileUnit object contains already the updated idents.
        /// The network XML (NS) and the debug info XML (DS) contain strings of the old structs which has to be updated
        /// </summary>
        /// <returns></returns>
        private String GetAdditionalDataFromCompileUnit()
        {
            // Read back from the compile unit and written again unchanged in SaveIFR; storing it
            // is skipped when it is empty.
            return ((ICompileUnitInternal)CompileUnit).RawAdditionalInformation;
        }


        private void LogInconsistentXRefErrorMessage(String netXml)
        {
            var net = new Net(CompileUnit);
            // The error is only logged when the XML parses; otherwise no message is issued here
            // and SetIFR still fails.
            if (net.Serialization.TryReadXml(netXml).Success)
            {
                FLDUnitCompilerImplHelper.LogInconsistentXRefErrorMessage(CompileUnit, FeedbackService.DefaultContext);
            }
        }

        /// <summary>
        /// Synchronize from online host, update the IFR
        /// </summary>
        /// <param name="netXml">New network XML structure</param>
        /// <param name="debugInfoXml">New debug info XML structure</param>
        /// <param name="mergedIdents">List with updated idents</param>
        /// <returns></returns>
        public Boolean SetIFR(String netXml, String debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
        {
            Boolean result = true;

            if (mergedIdents == null)
            {
                // An empty list lets the protected-unit check and the debug-info update run
                // without null checks.
                mergedIdents = new List<OperandUpdateInfo>(0);
            }

            // update the IFR and check the result
            if (((ICompileUnitInternal)CompileUnit).IsUnprotected)
            {
                // On failure UpdateIFR sets both XML strings to null; this result blocks SaveIFR,
                // so those nulls are never written.
                if (!UpdateIFR(ref netXml, ref debugInfoXml, mergedIdents))
                {
                    result = false;
                }

                // Whitespace-only network XML skips the consistency check and is saved as given.
                if (result && !string.IsNullOrWhiteSpace(netXml) && !CheckXRefConsistency(netXml))
                {
                    LogInconsistentXRefErrorMessage(netXml);
                    result = false;
                }
            }
            else
            {
                // network source can only be updated for non-KNOWHOW-protected blocks!
                if (MergedIdentListContainsRefIdChanges(mergedIdents))
                {
                    result = false;
                }
            }

            // store the updated network to the CompileUnit, handle possibly updated debug information
            if (result && !SaveIFR(netXml, debugInfoXml, GetAdditionalDataFromCompileUnit()))
            {
                result = false;
            }

            return result;
        }
    }
}
