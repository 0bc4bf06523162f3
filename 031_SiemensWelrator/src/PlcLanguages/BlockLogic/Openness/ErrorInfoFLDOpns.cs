/*
 * Wraps one error from an IErrorInfoEOM together with its IDoneResultEOM and the FlgNetOpnsImpl it
 * refers to, so the error's UIds and elements can be looked up. The wire, part and reference UIds
 * come from the extended error info and are mapped back through the done result's change log from
 * new UIds to old UIds. The lookup methods then walk the wires and parts lists of the held
 * FlgNetOpnsImpl to find an open connection, an instruction name or a part version. Most
 * properties simply pass through values of the error or its extended info.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    internal class ErrorInfoFLDOpns {
        private IErrorInfoEOM m_Error;
        IDoneResultEOM m_DoneResult;
        FlgNetOpnsImpl m_FlgNetOpnsImpl;

        /// <summary>
        /// All three arguments are required, because the UId mapping and the lookups read these
        /// fields without checking them again.
        /// </summary>
        public ErrorInfoFLDOpns(IDoneResultEOM doneResult, IErrorInfoEOM error, FlgNetOpnsImpl flgNetOpnsImpl) {
            
            if (doneResult == null) {
                throw new System.ArgumentNullException("doneResult");
            }
            if (error == null) {
                throw new System.ArgumentNullException("error");
            }
            if (flgNetOpnsImpl == null) {
                throw new System.ArgumentNullException("flgNetOpnsImpl");
            }
            m_Error = error;
            m_DoneResult = doneResult;
            m_FlgNetOpnsImpl = flgNetOpnsImpl;
        }

        #region Private members
        /// <summary>
        /// Each of the three UId getters follows the same path: null when the error has no extended
        /// info or that UId is unset, otherwise the value mapped back to its old UId.
        /// </summary>
        private int? GetOpennessWireUId() {
            int? currentUId = null;
            if (ExtendedErrorInfo != null) {
                if (ExtendedErrorInfo.WireUId != null) {
                    currentUId = ExtendedErrorInfo.WireUId.Value;
                }
            }
            return GetOldUIdFromNewUId(currentUId);
        }

        private int? GetOpennessPartUId() {
            int? currentUId = null;
            if (ExtendedErrorInfo != null) {
                if (ExtendedErrorInfo.PartUId != null) {
                    currentUId = ExtendedErrorInfo.PartUId.Value;
                }
            }
            return GetOldUIdFromNewUId(currentUId);
        }

        private int? GetOpennessReferenceUId() {
            int? currentUId = null;
            if (ExtendedErrorInfo != null) {
                if (ExtendedErrorInfo.ReferenceUId != null) {
                    currentUId = ExtendedErrorInfo.ReferenceUId.Value;
                }
            }
            return GetOldUIdFromNewUId(currentUId);
        }

        /// <summary>
        /// A null UId stays null; a value is mapped through the done result's change log.
        /// </summary>
        private int? GetOldUIdFromNewUId(int? currentUId) {
            int? rtnValue = null;
            if (currentUId != null) {
                rtnValue = GetOldUIdFromNewUId(this.m_DoneResult?.ChangeLog, currentUId.Value);
            }
            return rtnValue;
        }

        #endregion
        /// <summary>
        /// Returns the OldUId of the first mapping whose NewUId equals currentUId. With no change
        /// log, no mapping list or no match, the UId comes back unchanged. For example, with the
        /// mapping NewUId 21 to OldUId 5, the input 21 gives 5 and the input 22 gives 22.
        /// </summary>
        public static int GetOldUIdFromNewUId(IChangeLogEOM changeLog, int currentUId) {
            int rtnValue = currentUId;
            if (changeLog != null) {
                if (changeLog.MappedUIds != null) {
                    foreach(IMappedUIdEOM mappedUId in changeLog.MappedUIds) {
                        if (mappedUId.NewUId == currentUId) {
                            rtnValue = mappedUId.OldUId;
                            break;
                        }                      
                    }
                }
            } 
            return rtnValue;
        }

        /// <summary>
        /// Searches the wire types of every wire for an open connection whose UId equals the given
        /// one. A null UId or an undefined wire list gives false.
        /// </summary>
        public bool IsOpenConUId(int? opennessReferenceUId) {
            bool openConUidFound = false;
            FlgNetOpnsImpl flgNetOpnsImpl = m_FlgNetOpnsImpl;
            if (opennessReferenceUId != null) {
                if (flgNetOpnsImpl.Wires != null) {
                    if ((flgNetOpnsImpl.Wires.IsWiresListDefined) && (flgNetOpnsImpl.Wires.WiresList != null)) {
                        foreach (WireOpns wireOpns in flgNetOpnsImpl.Wires.WiresList) {
                            if (wireOpns != null) {
                                if ((wireOpns.IsWireTypeDefined) && (wireOpns.WireTypesList != null)) {
                                    foreach (WireTypeOpns wireTypeOpns in wireOpns.WireTypesList) {
                                        if ((wireTypeOpns.IsOpenConDefined) && (wireTypeOpns.OpenCon != null) && (wireTypeOpns.OpenCon.Attributes != null)) {
                                            if (wireTypeOpns.OpenCon.Attributes.UId == opennessReferenceUId.Value) {
                                                openConUidFound = true;
                                                // This break only leaves the inner loop, so the
                                                // remaining wires are still scanned, but the result
                                                // stays true.
                                                break;
                                            }
                                        }

                                    }
                                }
                            }

                        }
                    }
                }
            }
            return openConUidFound;
        }

        /// <summary>
        /// Resolves the mapped part UId to an instruction name: a Part match gives its Name
        /// attribute, and a Call match gives the name in its CallInfo attributes. The result is an
        /// empty string when the UId is null or no entry matches.
        /// </summary>
        public string GetNameForPartUIdOpenness() {
            int?  currentPartUId = this.PartUIdOpenness;
            FlgNetOpnsImpl flgNetOpnsImpl = this.m_FlgNetOpnsImpl;
            string instructionName = string.Empty;
            if (currentPartUId != null) {
                if (flgNetOpnsImpl.Parts.IsPartsTypesDefined) {
                    foreach (PartsTypeOpns partsTypeOpns in flgNetOpnsImpl.Parts.PartsTypesList) {
                        if ((partsTypeOpns.IsPartDefined) && (partsTypeOpns.Part != null) && (partsTypeOpns.Part.Attributes != null)
                            && (partsTypeOpns.Part.Attributes.UId == currentPartUId.Value)) {
                            instructionName = partsTypeOpns.Part.Attributes.Name;
                            break;
                        }
                        // An entry is first checked as a Part, then as a Call, so a Part match
                        // with the same UId wins.
                        if ((partsTypeOpns.IsCallDefined) && (partsTypeOpns.Call.Attributes != null)) {
                            if ((partsTypeOpns.Call.Attributes.UId == currentPartUId.Value) && (partsTypeOpns.Call.CallInfo != null)) {
                                instructionName = ((CallInfoAttributesOpns)partsTypeOpns.Call.CallInfo.Attributes).Name;
                                break;
                            }
                        }
                        
                    }
                }
            }
            return instructionName;

        }

        /// <summary>
        /// Takes the UId as given, with no mapping, and checks only Part entries. It returns null
        /// when nothing matches or the parts list is not defined.
        /// </summary>
        public string GetVersionForPatUIdOpenness(int partUid) {
            string version = null;
            if ((m_FlgNetOpnsImpl != null) && (m_FlgNetOpnsImpl.Parts != null) && (m_FlgNetOpnsImpl.Parts.IsPartsTypesDefined)) {
                foreach (var partPartsTypes in m_FlgNetOpnsImpl.Parts.PartsTypesList) {
                    // If any link in the chain is null, the lifted comparison is false and the
                    // entry is skipped.
                    if (partPartsTypes?.Part?.Attributes?.UId == partUid) {
                        version = partPartsTypes.Part.Attributes.Version;
                        break;
                    }
                }
            }

            return version;
        }




        #region Properties
        /// <summary>
        /// Null when the error carries no extended info, so every property built on it yields null.
        /// </summary>
        private IExtendedErrorInfoEOM ExtendedErrorInfo {
            get {
                return this.m_Error?.ExtendedErrorInfo;
            }
        }

        /// <summary>
        /// These two properties read m_Error directly and do not depend on extended info.
        /// </summary>
        public ErrorKindEOM ErrorKind {
            get {
                return m_Error.ErrorKind;
            }
        }

        public ElementTypeEOM ElementType {
            get {
                return m_Error.ElementType;
            }
        }


        /// <summary>
        /// Computed again on each access, which walks the change log every time.
        /// </summary>
        public int? WireUIdOpenness {
            get {
                return GetOpennessWireUId();
            }
        }

        /// <summary>
        /// calculate the PartUid based on current UId. If the partUId is not defined null is returned.
        /// </summary>
        public int? PartUIdOpenness {
            get {
                return this.GetOpennessPartUId();
            }
        }

        public int? ReferenceUIdOpenness {
            get {
                return GetOpennessReferenceUId();
            }
        }

        public string ConnectionName {
            get {
                return (ExtendedErrorInfo?.ConnectionName);
            }
        }

        public string TemplateName {
            get {
                return ExtendedErrorInfo?.TemplateName;
            }
        }

        /// <summary>
        /// Nullable, so a missing extended info and an unset template type both read as null.
        /// </summary>
        public TemplateType? TemplateType {
            get {
                return ExtendedErrorInfo?.TemplateType;
            }
        }

        public IIdentFactoryResult IdentFactoryResult {
            get {
                return ExtendedErrorInfo?.IdentFactoryResult;
            }
            set {
                // Ignored if the error has no extended info; the getter returns null in that case.
                IExtendedErrorInfoEOM extendedErrorInfo = ExtendedErrorInfo;
                if (extendedErrorInfo != null) {
                    extendedErrorInfo.IdentFactoryResult = value;
                }
            }
        }

        public FlgNetOpnsImpl FlgNetOpnsImpl {
            get {
                return m_FlgNetOpnsImpl;
            }
        }
        #endregion
    }
}
