using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Consistency;

using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Writes numbered check and repair messages for identifier data. A check and its repair share
    /// one message id, and MessageContext chooses which text is used.
    /// </summary>
    public class IdentManagerConsistencyLogger : ConsistencyLoggerBase, IIdentManagerConsistencyLogger
    {
        /// <summary>
        /// Raised only in LogInternal and cleared only by ResetCounters. They accumulate over every
        /// counted message for the lifetime of the instance.
        /// </summary>
        private int m_ErrorCount;
        private int m_WarningCount;

        #region public properties

        /// <summary>
        /// True once a counted error has been logged since construction or the last ResetCounters.
        /// Errors written through methods that call Log directly never make this true.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return m_ErrorCount > 0;
            }
        }

        /// <summary>
        /// Follows the same rule as HasErrors, for messages whose kind is Warning.
        /// </summary>
        public bool HasWarnings
        {
            get
            {
                return m_WarningCount > 0;
            }
        }

        /// <summary>
        /// Counts only error-kind messages sent through LogInternal. For example, two redundant
        /// XRef checks and one missing XRef check give 3 when all three messages are classed as
        /// errors.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return m_ErrorCount;
            }
        }

        /// <summary>
        /// Counts only warning-kind messages sent through LogInternal.
        /// </summary>
        public int WarningCount
        {
            get
            {
                return m_WarningCount;
            }
        }
        #endregion

        /// <summary>
        /// Both arguments go to the base class unchanged, and the counters start at zero.
        /// </summary>
        public IdentManagerConsistencyLogger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService)
            : base(messageProvider, logService)
        {
        }

        #region public methodes

        /// <summary>
        /// Resets the cached counters for errors and warnings.
        /// </summary>
        public void ResetCounters()
        {
            // Both counters are cleared together, so the next run starts from zero for errors and
            // warnings alike. Messages already logged are left as they are.
            m_ErrorCount = 0;
            m_WarningCount = 0;
        }
        #endregion

        #region log methods
        /// <summary>
        /// The repair for 1283 passes three values, while this check passes four. The repair text
        /// must fit the shorter list.
        /// </summary>
        public void LogCheckError_MultipleBlockInterfaceInfo(int originalRefId, int multipleRefId, string originalDisplay, int typeOperandRefId)
        {
            Log(   1283
                 , MessageContext.Check
                 , originalRefId
                 , multipleRefId
                 , originalDisplay
                 , typeOperandRefId);
        }

        public void LogRepairSuccess_MultipleBlockInterfaceInfo(int oldRef, int typeOperandRefId,  int mergedRefId)
        {
            Log(   1283
                 , MessageContext.Repair
                 , oldRef
                 , typeOperandRefId
                 , mergedRefId);
        }

        /// <summary>
        /// Has its own id 1284 but the same four values, in the same order, as the 1283 check.
        /// </summary>
        public void LogCheckError_MultipleBlockInterfaceInfoInsideKHPBlock(int originalRefId, int multipleRefId, string originalDisplay, int typeOperandRefId)
        {
            Log(   1284
                 , MessageContext.Check
                 , originalRefId
                 , multipleRefId
                 , originalDisplay
                 , typeOperandRefId);
        }
        
        /// <summary>
        /// This check passes five values. Its repair passes three, dropping the invalid parameter
        /// and the id path.
        /// </summary>
        public void LogCheckError_BlockInterfaceInfoWithWrongIdPath(string invalidBlockParam, string invalidIdPath, int blockInterfaceInfoRefId, string typeOperandName, int typeOperandRefId)
        {
            Log(1285
                , MessageContext.Check
                , invalidBlockParam
                , invalidIdPath
                , blockInterfaceInfoRefId
                , typeOperandName
                , typeOperandRefId);
        }

        public void LogRepairSuccess_BlockInterfaceInfoWrongIdPath(int blockInterfaceInfoRefId, string typeOperandName, int typeOperandRefId)
        {
            Log(1285
                , MessageContext.Repair
                , blockInterfaceInfoRefId
                , typeOperandName
                , typeOperandRefId);
        }

        /// <summary>
        /// The check reports the DepDB RefId first. The repair reports the global access first,
        /// followed by the DepDB display and RefId.
        /// </summary>
        public void LogCheckError_GlobalAccess_MissingDepDB(int depDBRefId, string gaDisplay, int gaRefId)
        {
            Log(528
                , MessageContext.Check
                , depDBRefId
                , gaDisplay
                , gaRefId);
        }

        public void LogRepairSuccess_GlobalAccess_MissingDepDB(string gaDisplay, int gaRefId, string depDBDisplay, int depDBRefId)
        {
            Log(528
                , MessageContext.Repair
                , gaDisplay
                , gaRefId
                , depDBDisplay
                , depDBRefId);
        }

        public void LogCheckError_GlobalAccess_MissingDepDBAndAccessObjects(string gaDisplay, int gaRefId)
        {
            Log(529
                , MessageContext.Check
                , gaDisplay
                , gaRefId);
        }

        public void LogCheckError_GlobalAccess_MissingInternalReferenceOfDepDbBlock(int depDbRefId, int gaRefId)
        {
            Log(530
                , MessageContext.Check
                , depDbRefId
                , gaRefId);
        }

        public void LogRepairSuccess_GlobalAccess_MissingInternalReferenceOfDepDbBlock(int depDbRefId, int gaRefId)
        {
            Log(530
                , MessageContext.Repair
                , depDbRefId
                , gaRefId);
        }

        /// <summary>
        /// Offsets are unsigned. The member's offset comes before the global access offset.
        /// </summary>
        public void LogCheckError_GlobalAccess_WrongOffset(int globalAccessRefId, string DbMemberName, uint DbMemberOffset, uint globalAccessOffset)
        {
            Log(531
                , MessageContext.Check
                , globalAccessRefId
                , DbMemberName
                , DbMemberOffset
                , globalAccessOffset);
        }

        /// <summary>
        /// The repair passes the offset before and after, without the member name.
        /// </summary>
        public void LogRepairSuccess_GlobalAccess_WrongOffset(int globalAccessRefId, uint oldOffset, uint newOffset)
        {
            Log(531
                , MessageContext.Repair
                , globalAccessRefId
                , oldOffset
                , newOffset);
        }

        public void LogCheckError_DebDbWithWrongInternalReference(int debDbIdentRefId, int internalReferenceIdentRefId)
        {
            Log(1026
                , MessageContext.Check
                , debDbIdentRefId
                , internalReferenceIdentRefId);
        }

        public void LogRepairSuccess_DebDbWithWrongInternalReference(int debDbIdentRefId, int internalReferenceIdentRefId)
        {
            Log(1026
                , MessageContext.Repair
                , debDbIdentRefId
                , internalReferenceIdentRefId);
        }

        /// <summary>
        /// Takes only the RefId, and no repair variant exists for 2049 in this class.
        /// </summary>
        public void LogCheckError_FixedIndexLinkCollection_HasNoLinkToBlock(int identRefId)
        {
            Log(2049
                 , MessageContext.Check
                 , identRefId);
        }

        /// <summary>
        /// The Rid reported as expected is recomputed here, not passed in by the caller.
        /// </summary>
        public void LogCheckError_StructuredTagAccessWithWrongRid(IStructuredTagAccess ident)
        {
            // A null ident throws before any recomputation, so nothing is logged for it.
            if(ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            // The message shows the stored Rid first and the Rid recomputed from the ident's
            // member second.
            IImType recalculatedType = ImTypeFactory.CreateImTypeForMember(ident.GetMember());

            Log(544
                 , MessageContext.Check
                 , ident.RefId
                 , ident.Type.Rid
                 , recalculatedType.Rid);
        }

        /// <summary>
        /// The check reports the raw Name. The repair reports Display() instead.
        /// </summary>
        public void LogCheckError_StructuredTagAccessWithWrongIdentName(IStructuredTagAccess ident)
        {
            if(ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            Log(545
                 , MessageContext.Check
                 , ident.Name);
        }

        /// <summary>
        /// Logs the Rid the ident holds at call time, so it shows the new Rid only if the repair
        /// was applied first.
        /// </summary>
        public void LogRepairSuccess_StructuredTagAccessWithWrongRid(IStructuredTagAccess ident)
        {
            if(ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            
            // Only two values are passed here, against three in the check.
            Log(544
                 , MessageContext.Repair
                 , ident.RefId
                 , ident.Type.Rid);
        }

        public void LogRepairSuccess_StructuredTagAccessWithWrongIdentName(IStructuredTagAccess ident)
        {
            if(ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            
            // Display() is used here, where the check logs Name.
            Log(545
                 , MessageContext.Repair
                 , ident.Display());
        }

        /// <summary>
        /// Sent through LogInternal, so this check and its repair are both counted according to the
        /// kind of message 592.
        /// </summary>
        public void LogCheckError_XRef_RedundantXRef(string identDisplay, int identRefId,
                                                     int netId, int uid)
        {
            LogInternal(592,
                        MessageContext.Check,
                        identDisplay,
                        identRefId,
                        netId,
                        uid);
        }

        public void LogRepairSuccess_XRef_RedundantXRef(string identDisplay, int identRefId, int netId, int uid)
        {
            LogInternal(592,
                        MessageContext.Repair,
                        identDisplay,
                        identRefId,
                        netId,
                        uid);
        }

        /// <summary>
        /// Despite the Warning in the name, whether this adds to WarningCount or ErrorCount depends
        /// on how message 593 is classed.
        /// </summary>
        public void LogCheckWarning_XRef_ReservedUid(string identDisplay, int identRefId, int netId, int uid)
        {
            LogInternal(593,
                        MessageContext.Check,
                        identDisplay,
                        identRefId,
                        netId,
                        uid);
        }

        public void LogRepairSuccess_XRef_ReservedUid(string identDisplay, int identRefId, int netId, int uid)
        {
            LogInternal(593,
                        MessageContext.Repair,
                        identDisplay,
                        identRefId,
                        netId,
                        uid);
        }

        /// <summary>
        /// The ident's values come before those of the referenced ident, followed by net id and
        /// uid.
        /// </summary>
        public void LogCheckError_XRef_MissingXRefOfRefIdent(string identType,
                                                             string identName,
                                                             int identRefId,
                                                             string refIdentType,
                                                             string refIdentName,
                                                             int refIdentRefId,
                                                             int netId,
                                                             int uid)
        {
            LogInternal(594,
                        MessageContext.Check,
                        identType,
                        identName,
                        identRefId,
                        refIdentType,
                        refIdentName,
                        refIdentRefId,
                        netId,
                        uid);
        }

        /// <summary>
        /// Parameters list the referenced ident first, yet the values reach message 594 ident
        /// first, in the same order as the check.
        /// </summary>
        public void LogRepairSuccess_XRef_MissingXRefOfRefIdent(string refIdentType,
                                                                string refIdentName,
                                                                int refIdentRefId,
                                                                string identType,
                                                                string identName,
                                                                int identRefId,
                                                                int netId,
                                                                int uid)
        {
            LogInternal(594,
                        MessageContext.Repair,
                        identType,
                        identName,
                        identRefId,
                        refIdentType,
                        refIdentName,
                        refIdentRefId,
                        netId,
                        uid);
        }

        /// <summary>
        /// Counted through LogInternal like the other XRef messages.
        /// </summary>
        public void LogCheckError_XRef_InvalidDepDBXRef(string identName,
                                                        int identRefId,
                                                        int netId,
                                                        int uid)
        {
            LogInternal(595,
                        MessageContext.Check,
                        identName,
                        identRefId,
                        netId,
                        uid);
        }

        public void LogRepairSuccess_XRef_InvalidDepDBXRef(string identName,
                                                        int identRefId,
                                                        int netId,
                                                        int uid)
        {
            LogInternal(595,
                        MessageContext.Repair,
                        identName,
                        identRefId,
                        netId,
                        uid);
        }

        /// <summary>
        /// Check and repair for 790 pass the same eight values, with old format, flags and value
        /// before the new ones.
        /// </summary>
        public void LogCheckError_AddressWrongConstantValue(string display,
                                                            int refId,
                                                            string oldFormat,
                                                            string oldFormatFlags,
                                                            string oldValue,
                                                            string newFormat,
                                                            string newFormatFlags,                                                            
                                                            string newValue)
        {
            Log(790,
                        MessageContext.Check,
                        display,
                        refId,
                        oldFormat,
                        oldFormatFlags,
                        oldValue,
                        newFormat,
                        newFormatFlags,
                        newValue);
        }

        public void LogRepairSuccess_AddressWrongConstantValue(string display,
                                                               int refId,
                                                               string oldFormat,
                                                               string oldFormatFlags,
                                                               string oldValue,
                                                               string newFormat,
                                                               string newFormatFlags,
                                                               string newValue)
        {
            Log(790,
                        MessageContext.Repair,
                        display, 
                        refId,
                        oldFormat,
                        oldFormatFlags,
                        oldValue,
                        newFormat,
                        newFormatFlags,
                        newValue);
        }

        /// <summary>
        /// The check passes the tag and ident addresses. The repair passes only the RefId.
        /// </summary>
        public void LogCheckError_SimpleAccessData_Address(int identRefId, string tagName, string tagAddress, string identAddress)
        {
            Log(1040
                , MessageContext.Check
                , identRefId
                , tagName
                , tagAddress
                , identAddress);
        }

        /// <summary>
        /// Carries only the RefId, so the repair text cannot include tag name or addresses.
        /// </summary>
        public void LogRepairSuccess_SimpleAccessData_Address(int identRefId)
        {
            Log(1040
                , MessageContext.Repair
                , identRefId);
        }

        /// <summary>
        /// The check and repair for 1041 pass identical values.
        /// </summary>
        public void LogCheckError_SimpleAccessData_Type(int identRefId, string tagName, string tagType, string identType)
        {
            Log(1041
                , MessageContext.Check
                , identRefId
                , tagName
                , tagType
                , identType);
        }

        public void LogRepairSuccess_SimpleAccessData_Type(int identRefId, string tagName, string tagType, string identType)
        {
            Log(1041
                , MessageContext.Repair
                , identRefId
                , tagName
                , tagType
                , identType);
        }

        /// <summary>
        /// This check has no repair method in this class, and it is not counted.
        /// </summary>
        public void LogCheckError_InternalReferences_MissingIdent(  string identType, string identName, int identRefId
                                                                  , string refIdentType, int refIdentRefId)
        {
            Log(624
                , MessageContext.Check
                , identType
                , identName
                , identRefId
                , refIdentType
                , refIdentRefId);
        }

        /// <summary>
        /// The check passes the ident before the referenced ident.
        /// </summary>
        public void LogCheckError_InternalReferences_Missing_GlobalAccessRefID(  string identName
                                                                               , int identRefId
                                                                               , string refIdentName
                                                                               , int refIdentRefId)
        {
            Log(625
                , MessageContext.Check
                , identName
                , identRefId
                , refIdentName
                , refIdentRefId);
        }

        /// <summary>
        /// Values go in parameter order, so repair 625 receives the referenced ident before the
        /// ident, the reverse of its check.
        /// </summary>
        public void LogRepairSuccess_InternalReferences_Missing_GlobalAccessRefID(  string refIdentName
                                                                                  , int refIdentRefId
                                                                                  , string identName
                                                                                  , int identRefId)
        {
            Log(625
                , MessageContext.Repair
                , refIdentName
                , refIdentRefId
                , identName
                , identRefId);
        }

        /// <summary>
        /// The check and repair for 626 pass identical values.
        /// </summary>
        public void LogCheckError_ObsoleteInternalBackReference(string identName, int identRefId, int obsoleteBackReference)
        {
            Log(626
                , MessageContext.Check
                , identName
                , identRefId
                , obsoleteBackReference);
        }

        public void LogRepairSuccess_ObsoleteInternalBackReference(string identName, int identRefId, int obsoleteBackReference)
        {
            Log(626
                , MessageContext.Repair
                , identName
                , identRefId
                , obsoleteBackReference);
        }

        /// <summary>
        /// Internal and counted through LogInternal, unlike the internal meta check, which is
        /// logged without counting.
        /// </summary>
        internal void LogCheckError_ObsoleteModelInstances(string objectId, string type)
        {
            LogInternal(1296,
                        MessageContext.Check,
                        objectId,
                        type);
        }
        
        /// <summary>
        /// Both ids are passed as strings, so the caller chooses how the GUID is formatted.
        /// </summary>
        public void LogCheckError_IdentDataContainer_DuplicateContextProviderGuid(string identContainerId, string contextProviderGuid)
        {
            Log(1297, 
                MessageContext.Check, 
                identContainerId, 
                contextProviderGuid);
        }

        public void LogRepairSuccess_IdentDataContainer_DuplicateContextProviderGuid(string identContainerId, string contextProviderGuid)
        {
            Log(1297,
                MessageContext.Repair,
                identContainerId,
                contextProviderGuid);
        }

        /// <summary>
        /// Log an error if the identPath is wrong for an IInterfaceAccessOfTypeLibrary
        /// </summary>
        /// <param name="refIdOfIdent">refId of the log source</param>
        /// <param name="idPath">the wrong idPath</param>
        /// <param name="namePath">the wrong namePath</param>
        public void LogCheckError_InterfaceAccessOfTypeLibraryWithWrongIdPath(int refIdOfIdent, string idPath, string namePath)
        {
            // The idPath is passed before the namePath, and the repair keeps that order.
            Log(865,
                MessageContext.Check,
                refIdOfIdent, idPath, namePath);
        }

        /// <summary>
        /// Repair success: Log the information after good repaire.
        /// </summary>
        /// <param name="refIdOfIdent">refId of the log source.</param>
        /// <param name="idPath">the correct idPath</param>
        /// <param name="namePath">the correct namePath</param>
        public void LogRepairSuccess_InterfaceAccessOfTypeLibraryWithWrongIdPath(int refIdOfIdent, string idPath, string namePath)
        {
            Log(865,
                MessageContext.Repair,
                refIdOfIdent, idPath, namePath);
        }

        /// <summary>
        /// Log an error if the type of a bool-style-identification container do not match the type
        /// settings of a ident
        /// </summary>
        /// <param name="identType">type of the ident (symbol/evtaLinrea/...</param>
        /// <param name="identRefId">id of the ident to which the value belongs too</param>
        /// <param name="memberIsByteBool">wrong value of IsByteBool of the symbol</param>
        /// <param name="identIsByteBool">true if Newstyle/false Oldstyle</param>
        /// <param name="identBitSize">size of the type in bits</param>
        public void LogCheckError_IdentData_IsByteBool(string identType, int identRefId,
                                                     bool memberIsByteBool, bool identIsByteBool, uint identBitSize)
        {
            // The values are the member flag, then the ident flag, then the bit size in bits.
            Log(1025,
                MessageContext.Check,
                identType, identRefId,
                memberIsByteBool, identIsByteBool, identBitSize);
        }

        /// <summary>
        /// Log a success state for a IsByteBool fix.
        /// </summary>
        /// <param name="identType">type of the ident (symbol/evtaLinrea/...</param>
        /// <param name="identRefId">id of the ident to which the value belongs too</param>
        /// <param name="memberIsByteBool">wrong value of IsByteBool of the symbol</param>
        /// <param name="identIsByteBool">true if Newstyle/false Oldstyle</param>
        /// <param name="identBitSize">size of the type in bits</param>
        public void LogRepairSuccess_IdentData_IsByteBool(string identType, int identRefId,
                                                     bool memberIsByteBool, bool identIsByteBool, uint identBitSize)
        {
            Log(1025,
                MessageContext.Repair,
                identType, identRefId, memberIsByteBool, identIsByteBool, identBitSize);
        }

        /// <summary>
        /// Log an error if a newly calculated ParentSpecificStatement is different from the current one.
        /// </summary>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogCheckError_ParentSpecificStatement(int identRefId, string identType, string currentValue, string newValue)
        {
            // The current value precedes the recomputed one, in both check and repair.
            Log(1027, MessageContext.Check, 
                identRefId, identType, currentValue, newValue);
        }

        /// <summary>
        /// Log success if a newly calculated ParentSpecificStatement was different from the current one.
        /// </summary>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogRepairSuccess_ParentSpecificStatement(int identRefId, string identType, string currentValue, string newValue)
        {
            Log(1027, MessageContext.Repair,
                identRefId, identType, currentValue, newValue);
        }

        /// <summary>
        /// Log an error if a newly calculated AccessedArea has a different flag.
        /// </summary>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogCheckError_AccessedArea(int identRefId, string identType, string currentValue, string newValue)
        {
            Log(1028, MessageContext.Check, 
                identRefId, identType, currentValue, newValue);
        }

        /// <summary>
        /// Log success if a newly calculated AccessedArea was different from the current one.
        /// </summary>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogRepairSuccess_AccessedArea(int identRefId, string identType, string currentValue, string newValue)
        {
            Log(1028, MessageContext.Repair,
                identRefId, identType, currentValue, newValue);
        }

        /// <summary>
        /// Log an error if a newly calculated WelratorStorageData has a different Rid.
        /// </summary>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogCheckError_WelratorStorageRid(int identRefId, string currentValue, string newValue)
        {
            // Unlike the neighbouring checks, no ident type is passed, only the RefId and the two
            // Rids.
            Log(1029, MessageContext.Check,
                identRefId, currentValue, newValue);
        }

        /// <summary>
        /// Log success if a newly calculated WelratorStorageData has the right Rid.
        /// </summary>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogRepairSuccess_WelratorStorageRid(int identRefId, string currentValue, string newValue)
        {
            Log(1029, MessageContext.Repair,
                identRefId, currentValue, newValue);
        }

        /// <summary>
        /// Log to error if a new calculated AccessObject type Name was different to the current one on an ident.
        /// </summary>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="identDisplayName">The ident Display name</param>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogCheckError_WelratorStorage_AccessObjectTypeName(int identRefId, string identDisplayName, string currentValue, string newValue)
        {
            // The display name sits between the RefId and the two values.
            Log(1030, 
                MessageContext.Check, 
                identRefId, identDisplayName, currentValue, newValue);
        }

        /// <summary>
        /// Log success if a new calculated AccessObject type Name was  succesfully repaired of an ident.
        /// </summary>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="identDisplayName">The ident Display name</param>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogRepairSuccess_WelratorStorage_AccessObjectTypeName(int identRefId, string identDisplayName, string currentValue, string newValue)
        {
            Log(1030,
                MessageContext.Repair,
                identRefId, identDisplayName, currentValue, newValue);
        }

        /// <summary>
        /// Log to error if a new calculated AccessObject rid is different to the current one on an ident.
        /// </summary>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="actualRid">The current rid of the wrong ident.</param>
        /// <param name="expectedRid">The expected rid of the wrong ident.</param>
        public void LogCheckError_WelratorStorage_AccessObjectRid(int identRefId, string actualRid, string expectedRid)
        {
            // The rids are passed as strings, actual first and expected second.
            Log(1031,
                MessageContext.Check,
                identRefId, actualRid, expectedRid);
        }

        /// <summary>
        /// Log repair success if a new calculated AccessObject rid is different to the current one on an ident.
        /// </summary>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="actualRid">The current rid of the wrong ident.</param>
        /// <param name="expectedRid">The fixed rid of the wrong ident.</param>
        public void LogRepairSuccess_WelratorStorage_AccessObjectRid(int identRefId, string actualRid, string expectedRid)
        {
            Log(1031,
                MessageContext.Repair,
                identRefId, actualRid, expectedRid);
        }

        /// <summary>
        /// Log to error if a new calculated Type Name was different to the current one on an ident.
        /// </summary>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="identType">The ident type</param>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogCheckError_TypeOperand_InvalidTypeName(int identRefId, string identType, string currentValue, string newValue)
        {
            // Same value order as the other recomputed-value checks: RefId, type, current, new.
            Log(1056, 
                MessageContext.Check, 
                identRefId, identType, currentValue, newValue);
        }

        /// <summary>
        /// Log success if a new calculated Type Name was successfully repaired on an ident.
        /// </summary>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="identType">The ident type</param>
        /// <param name="currentValue">The wrong value.</param>
        /// <param name="newValue">The correct value.</param>
        public void LogRepairSuccess_TypeOperand_InvalidTypeName(int identRefId, string identType, string currentValue, string newValue)
        {
            Log(1056,
                MessageContext.Repair,
                identRefId, identType, currentValue, newValue);
        }

        /// <summary>
        /// Log an error if the bit size of an ident does not fit its access modifier.
        /// </summary>
        /// <param name="identName">The ident name of the wrong ident.</param>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="accessModifier">The access modifier. e.g.(DWORD)</param>
        /// <param name="identBitSize">The current bit size of the ident.</param>
        public void LogCheckError_AccessModifier_BitSize(string identName, int identRefId, string accessModifier, uint identBitSize)
        {
            // The bit size is unsigned and follows the access modifier text.
            Log(1104, 
                MessageContext.Check, 
                identName, identRefId, accessModifier, identBitSize);
        }

        /// <summary>
        /// Log success if the bit size of an ident was successfully repaired for its access modifier.
        /// </summary>
        /// <param name="identName">The ident name of the wrong ident.</param>
        /// <param name="identRefId">The ident RefId of the wrong ident.</param>
        /// <param name="accessModifier">The access modifier. e.g.(DWORD)</param>
        /// <param name="identBitSize">The current bit size of the ident.</param>
        public void LogRepairSuccess_AccessModifier_BitSize(string identName, int identRefId, string accessModifier, uint identBitSize)
        {
            Log(1104,
                MessageContext.Repair,
                identName, identRefId, accessModifier, identBitSize);
        }

        /// <summary>
        /// Log an error if a newly calculated SymbolInformationRequested has a different flag.
        /// </summary>
        /// <param name="currentSymbolInformationRequested">The wrong value.</param>
        /// <param name="symbolInformationRequestedOnBlock">The value of the parent block.</param>
        public void LogCheckError_SymbolInformationRequested(int currentSymbolInformationRequested, int symbolInformationRequestedOnBlock)
        {
            // Only the two flag values are passed, with no ident RefId.
            Log(1281, MessageContext.Check,
                currentSymbolInformationRequested, symbolInformationRequestedOnBlock);
        }

        /// <summary>
        /// Log success if a newly calculated SymbolInformationRequested has was different from the current one.
        /// </summary>
        /// <param name="currentSymbolInformationRequested">The wrong value.</param>
        /// <param name="symbolInformationRequestedOnBlock">The value of the parent block.</param>
        public void LogRepairSuccess_SymbolInformationRequested(int currentSymbolInformationRequested, int symbolInformationRequestedOnBlock)
        {
            Log(1281, MessageContext.Repair,
                currentSymbolInformationRequested, symbolInformationRequestedOnBlock);
        }

        /// <summary>
        /// Log an error if a newly calculated SymbolInformationPath has a different flag.
        /// </summary>
        /// <param name="currentSymbolInformationPath">The wrong value.</param>
        /// <param name="symbolInformationPathOnBlock">The value of the parent block.</param>
        public void LogCheckError_SymbolInformationPath(int currentSymbolInformationPath, int symbolInformationPathOnBlock)
        {
            // Same two-value form as 1281, with the current value first.
            Log(1282, MessageContext.Check,
                currentSymbolInformationPath, symbolInformationPathOnBlock);
        }

        /// <summary>
        /// Log success if a newly calculated SymbolInformationPath has was different from the current one.
        /// </summary>
        /// <param name="currentSymbolInformationPath">The wrong value.</param>
        /// <param name="symbolInformationPathOnBlock">The value of the parent block.</param>
        public void LogRepairSuccess_SymbolInformationPath(int currentSymbolInformationPath, int symbolInformationPathOnBlock)
        {
            Log(1282, MessageContext.Repair,
                currentSymbolInformationPath, symbolInformationPathOnBlock);
        }

        /// <summary>
        /// Only the RefId is passed, for both check and repair.
        /// </summary>
        public void LogCheckError_UCTypeOperand_NameExists(int identRefId)
        {
            Log(1552,
                MessageContext.Check, 
                identRefId);
        }

        public void LogRepairSuccess_UCTypeOperand_NameExists(int identRefId)
        {
            Log(1552,
                MessageContext.Repair, 
                identRefId);
        }

        public void LogCheckError_UCTypeOperand_LinkExists(int identRefId)
        {
            Log(1553,
                MessageContext.Check,
                identRefId);
        }

        public void LogRepairSuccess_UCTypeOperand_LinkExists(int identRefId)
        {
            Log(1553,
                MessageContext.Repair,
                identRefId);
        }
        
        /// <summary>
        /// Ids 848 and 849 take the same three values, in the same order, for both contexts.
        /// </summary>
        public void LogCheckError_InstructionUsageMissingXref(int refId, int netId, int UId)
        {
            Log(848,  
                MessageContext.Check,
                refId, netId, UId );
        }

        public void LogCheckError_InstructionUsageMissingUsage(int refId, int netId, int UId)
        {
            Log(849,
                MessageContext.Check,
                refId, netId, UId );
        }

        public void LogRepairSuccess_InstructionUsageMissingXref(int refId, int netId, int UId)
        {
            Log(848,
                MessageContext.Repair,
                refId, netId, UId);
        }

        public void LogRepairSuccess_InstructionUsageMissingUsage(int refId, int netId, int UId)
        {
            Log(849,                
                MessageContext.Repair,
                refId, netId, UId);
        }
        #endregion

        /// <summary>
        /// Logged directly, so it never changes ErrorCount.
        /// </summary>
        internal void LogCheckError_InconsistentMeta(string metaType, string metaErrorDescription)
        { 
            Log(1312,
                MessageContext.Check,
                metaType, metaErrorDescription);
        }

        /// <summary>
        /// The detail is a single preformatted string that the message shows as is.
        /// </summary>
        public void LogCheckError_AccessKindOfIndexIdents(string detail)
        {
            Log(1537,
                MessageContext.Check,
                detail);
        }

        public void LogRepairSuccess_AccessKindOfIndexIdents(string detail)
        {
            Log(1537,
                MessageContext.Repair,
                detail);
        }

        /// <summary>
        /// Log an Error if the DataTypeBlock has no valid DataTypeReference ident
        /// </summary>
        /// <param name="aufDbRefId">refId of the log source</param>
        /// <param name="dataTypeReferenceRefId">refId of the former existing dataTypeReference ident</param>
        public void LogCheckError_AufDbBlock_NoExistingDataTypeReferenceIdent(int aufDbRefId, int dataTypeReferenceRefId)
        {
            // The second value is the RefId of the former reference ident.
            Log(629,
                MessageContext.Check,
                aufDbRefId, dataTypeReferenceRefId);
        }

        /// <summary>
        /// Log success if the AufDB Block got a proper refId of the DataType referenced ident
        /// </summary>
        public void LogRepairSuccess_AufDbBlock_NoExistingDataTypeReferenceIdent(int aufDbRefId, int dataTypeReferenceRefId, int newValue)
        {
            // The repair adds the new RefId as a third value after the former one.
            Log(629,
               MessageContext.Repair,
               aufDbRefId, dataTypeReferenceRefId, newValue);
        }

        /// <summary>
        /// Repair and check share id 1792 and the same two values.
        /// </summary>
        public void LogRepairSuccess_DBBlock_SharedDBHasInstanceDBSpecificState(string display, int identRefId)
        {
            Log(1792,
               MessageContext.Repair,
               display, identRefId);
        }

        public void LogCheckError_DBBlock_SharedDBHasInstanceDBSpecificState(string display, int identRefId)
        {
            Log(1792,
                MessageContext.Check,
                display, identRefId);
        }

        public void LogRepairSuccess_DataTypeBlock_HasNoLinkToBlock(string display, int identRefId)
        {
            Log(2048,
                MessageContext.Repair,
                display, identRefId);
        }


        /// <summary>
        /// This check and its repair pass the same display and RefId.
        /// </summary>
        public void LogCheckError_DataTypeBlock_HasNoLinkToBlock(string display, int identRefId)
        {
            Log(2048,
                MessageContext.Check,
                display, identRefId);
        }


        /// <summary>
        /// Only messages sent through here change the counters. Methods that call Log directly are
        /// written without being counted, so the counters reflect just messages 592 to 595 and
        /// 1296.
        /// </summary>
        private void LogInternal(int messageId, MessageContext context, params object[] args)
        {
            // The kind comes from the message looked up by id and context. A repair variant
            // therefore counts only if its own message is classed as a warning or an error.
            IConsistencyMessage msg = GetMessage(messageId, context);
            // Kinds other than Warning and Error are still logged, but both counters stay
            // unchanged.
            if(msg.Class == MessageKind.Warning)
            {
                ++m_WarningCount;
            }
            else if(msg.Class == MessageKind.Error)
            {
                ++m_ErrorCount;
            }
            // log the created error
            Log(RootInfoObject, msg, args);
        }
    }
}
