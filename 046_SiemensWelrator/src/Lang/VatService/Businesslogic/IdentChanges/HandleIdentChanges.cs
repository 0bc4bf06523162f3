using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

using IOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;
using Format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;
using VatValidator = Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VatValidator;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    /// <summary>
    /// <see cref="IHandleIdentChanges"/> implementation for VAT.
    /// </summary>
    internal class HandleIdentChanges : IHandleIdentChanges
    {
        #region IHandleIdentChanges Members

        /// <summary>
        /// See <see cref="IHandleIdentChanges.UpdateVarTableOnIdentChange"/>
        /// </summary>
        public void UpdateVarTableOnIdentChange(ICoreObject coreTable, IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            if (coreTable == null)
            {
                throw new ArgumentNullException("coreTable");
            }

            // A null update list means there is nothing to relink, so the table is not loaded or
            // flushed.
            if (operandUpdateInfos == null)
            {
                return;
            }
            
            IVarTableStorage storage = new VarTableStorage(coreTable, null);

            var workingContextProvider = (IWorkingContextProvider)((IServiceProvider)coreTable).GetService(typeof(IWorkingContextProvider));
            // The VatService DLC is cast to the concrete type because the table loader and format
            // provider access are taken from it.
            var vatService = (Siemens.Welrator.PlcLanguages.VatService.VatService)workingContextProvider.WorkingContext.DlcManager.Load("PlcLanguages.VatService");

            // The table and the ident access are both disposed when this block ends, so Flush must
            // run inside it to persist the changed lines.
            using (VarTable table = (VarTable)vatService.VarTableLoader.LoadTable(storage))
            using (var identAccess = table.Storage.CreateIdentAccess(true))
            {
                UpdateAllVarLines(table.Storage, identAccess, operandUpdateInfos, vatService.FormatProviderAccess.DefaultValueFormatProvider);
                //we do not have type changes here, so the IL is not affected

                table.Storage.Flush();
            }
        }

        /// <summary>
        /// See <see cref="IHandleIdentChanges.UpdateVarLines"/>.
        /// </summary>
        public void UpdateVarLines(IVarTableStorage table, IIdentAccess identAccess, IEnumerable<OperandUpdateInfo> operandUpdateInfos, IValueFormatProvider formatProvider, IVarLineCollectionLoader varLineCollectionLoader)
        {
            // in TIA nothing to do here, because the table will be reloaded after any update of parse relevant idents.
            // Only on initial loading of a vat the opening routines will call this.
            // So just ignore, if operandUpdateInfos == null.

            if (operandUpdateInfos == null)
            {
                return;
            }

            // The UIds returned here drive the partial reload below, so only the lines that
            // changed are reloaded.
            IList<int> updatedUIds = UpdateAllVarLines(table, identAccess, operandUpdateInfos, formatProvider);

            varLineCollectionLoader.LoadVarLineCollection(true, updatedUIds);

            table.Flush();
        }

        /// <summary>
        /// Walks every line, relinks its RefId according to the update infos, refreshes its display
        /// strings, may convert it to periphery access and resets its format. Returns the UIds to
        /// reload; a UId can appear more than once.
        /// </summary>
        internal static IList<int> UpdateAllVarLines(IVarTableStorage table, IIdentAccess identAccess, IEnumerable<OperandUpdateInfo> operandUpdateInfos, IValueFormatProvider formatProvider)
        {
            var ret = new List<int>();

            var storage = table.GetVarLineCollectionStorage();
            var vatTarget = table.ControllerTarget;

            // The loop counts down nothing and removes nothing, so lines keep their storage index
            // while they are updated.
            for (int i = 0; i < storage.Count; ++i)
            {
                var storageLine = storage[i];

                // Deleted lines, Lines without ident/no symbolic line and empty lines are not affected.
                if (storageLine.IsDeleted == false && storageLine.RefId > 0)
                {
                    // A dirty operand is only of interest if it belongs to one of the deleted operands.
                    foreach (var ouInfo in operandUpdateInfos)
                    {
                        // On ParseOnOpen the RefId is reassigned even when NewRefId is -1; in the
                        // other branches -1 means no new ident exists.
                        if (ouInfo.Reason == SyntaxCheckReason.ParseOnOpen && storageLine.RefId == ouInfo.OldRefId)
                        {
                            // Make sure, that the line has the same ident agin.
                            storageLine.RefId = ouInfo.NewRefId;
                        }
                        else if (ouInfo.NewRefId != -1 && storageLine.RefId == ouInfo.OldRefId)
                        {
                            // UpdateInfo of a line at the same addressposition with a new refid.
                            if (ouInfo.OldRefId != ouInfo.NewRefId)
                            {
                                // A line matched here is not added to the result list directly; it
                                // is picked up by the Dirty check at the end if the store marks it
                                // changed.
                                storageLine.RefId = ouInfo.NewRefId;
                            }
                        }
                        else if (storageLine.RefId == ouInfo.OldRefId)
                        {
                            // Store the line for later updates:
                            ret.Add(storageLine.UId);
                        }
                    }

                    // This must run before Get below: a RefId whose ident is gone is rebuilt from
                    // the line's text, or set to 0.
                    RecreateMissingIdentIfNeccessary(storageLine, identAccess);

                    // RecreateMissingIdentIfNeccessary may have set RefId to 0, and the check at
                    // the top of the loop does not run again.
                    if (storageLine.RefId == 0)
                    {
                        if (storageLine.Dirty)
                        {
                            ret.Add(storageLine.UId);
                        }
                        continue;
                    }
                    var ident = identAccess.Get(storageLine.RefId);
                    if (ident == null)
                    {
                        throw new VatServiceException("Ident for RefId " + storageLine.RefId + " in line " + storageLine.UId + "(" + storageLine.DisplayTagString + ", " + storageLine.DisplayAddressString + ") not available in IdentManager. Project seems to be corrupted.");
                    }

                    // Each access kind chooses between the tag string and the address string in
                    // its own way; non-IWelratorStorage idents only get Display().
                    if (ident is ISimaticStorage)
                    {
                        // Update display
                        ISimaticStorage welratorStorage = (ISimaticStorage)ident;

                        if (welratorStorage is IStructuredTagAccess)
                        {
                            // Structured ident (contains also local UDT element variables)
                            var symString = ident.Display();
                            if (storageLine.DisplayTagString != symString)
                            {
                                // The tag string is kept only when there is no address, the new
                                // symbol is empty, an old tag exists and the absolute string is
                                // invalid. In that case the stale name stays visible.
                                if (!string.IsNullOrEmpty(storageLine.DisplayAddressString) ||
                                    !string.IsNullOrEmpty(symString) ||
                                    string.IsNullOrEmpty(storageLine.DisplayTagString) ||
                                    !VatValidator.IsInvalidAbsDisplayString(identAccess.InputStringUtilities, welratorStorage.AbsDispString))
                                {
                                    storageLine.DisplayTagString = symString;
                                }
                                // else: the next line will inform IDM, that the line can't be updated ever.
                                // Do not clear the DisplayTagString here.
                            }

                            var absSymString = welratorStorage.AbsDispString;
                            // to solve PLCSCL-152096 deleting DisplayAddressString
                            if (!VatValidator.OperandIsValidStructuredTagAccess(welratorStorage))
                            {
                                // An invalid structured access clears the address string, so the
                                // tag string is left as the only reference text.
                                storageLine.DisplayAddressString = string.Empty;
                            }
                            else if (!String.IsNullOrEmpty(storageLine.DisplayAddressString) && storageLine.DisplayAddressString != absSymString)
                            {
                                storageLine.DisplayAddressString = absSymString;
                            }

                            // Fixing PLCSCL-135408 "Force strategy old with name instead of symbol leads to 
                            //                      Peripheral output force not possible" in a slightly different place under S7-1200
                            // Check if replaced ident operand had to be converted into a periphery access
                            // Re-fetch operand from ident access for fixup
                            ident = RecreateAsPeripheryAccessIfNeeded(table, storageLine, identAccess);
                        }
                        else if (welratorStorage is ISimpleAccess)
                        {
                            // Simple ident (means: no local UDT element variables); 
                            //   and also including external UDTs (TIAPLCLANG-4409: exeption is that EAMTZTagDatas do not have tagref and need the ident as symbol)
                            string symString;
                            // Without a TagRef no symbol can be built, so the tag string becomes
                            // empty and the address string carries the reference.
                            if (((ISimpleAccess)welratorStorage).TagRef != null)
                            {
                                symString = identAccess.GetSymbolStringForIdent(welratorStorage);
                            }
                            else
                            {
                                symString = string.Empty;
                            }
                            // Special handling for a mixed simple access + index access (PLCSCL-153476).
                            // The TagRef indicates that a symString must be constructed.
                            // But originally (TIA 12 VO) we misinterpreted that and set the updated string for all simple accesses
                            if (storageLine.DisplayTagString != symString)
                            {
                                if (!string.IsNullOrEmpty(storageLine.DisplayAddressString) ||
                                    !string.IsNullOrEmpty(symString) ||
                                    string.IsNullOrEmpty(storageLine.DisplayTagString) ||
                                    !VatValidator.IsInvalidAbsDisplayString(identAccess.InputStringUtilities, welratorStorage.AbsDispString))
                                {
                                    storageLine.DisplayTagString = symString;
                                }
                                // else: the next line will inform IDM, that the line can't be updated ever.
                                // Do not clear the DisplayTagString here.
                            }

                            if (((ISimpleAccess)welratorStorage).TagRef != null && ((ISimpleAccess)welratorStorage).TagRef.IsTypeOf("Siemens.Automation.DomainModel.EAMTZTagData"))
                            {
                                // TIA has external UDT type instances which are handled as direct-tag access with
                                // a EAMTZTagData (and two indentity tags "BasicTag" and "TzTag").
                                // When this tag data is connected to a plcData(UDT tag table), it auto-narrows t an access of UDT kind
                                // (e.g. ISmUdtAllocation) (TIAPLCLANG-4156)

                                // Because an EAMTZTagData will not have the chance to do so (because it's not aware of IDB/UDT elements), 
                                // we have to update the abs string once here
                                // (because it needs the full DB.DBX path which is only known here)!

                                if (string.IsNullOrEmpty(storageLine.DisplayAddressString) || storageLine.DisplayAddressString != welratorStorage.AbsDispString)
                                {
                                    // A TRef direct-tag access has no address of its own, so the
                                    // address string is cleared.
                                    if (((ISimpleAccess)welratorStorage).TagRef.IsTRef) // direct-tag access in temp taggroup == TRef (see attribute reference "IsTRef")
                                    {
                                        storageLine.DisplayAddressString = string.Empty;
                                    }
                                    // (ident state check is needed to catch wrong symbols with EAMTZTagData, e.g. typed as .INT, TIAPLCLANG-7388)
                                    else if ((welratorStorage.IdentState & IdentState.Invalid) > 0 || ((ISimpleAccess)welratorStorage).SimAccModifier == SimpleAccessModifier.Imprefect)
                                    {
                                        storageLine.DisplayAddressString = welratorStorage.AbsDispString;
                                    }
                                    else
                                    {
                                        // TIAPLCLANG-6744: DisplayAddressString shall not be written if another value is present in this attribute!
                                        var addressTagAttribute = ((ISimpleAccess)welratorStorage).TagRef.GetAttributeSet(typeof(ITagAddress)) as ITagAddress;
                                        // When the tag's logical address differs from the computed
                                        // absolute string, the logical address shown by the tag
                                        // takes precedence.
                                        if (addressTagAttribute != null && welratorStorage.AbsDispString != addressTagAttribute.LogicalAddress)
                                        {
                                            storageLine.DisplayAddressString = addressTagAttribute.LogicalAddress;
                                        }
                                        else
                                        {
                                            storageLine.DisplayAddressString = welratorStorage.AbsDispString;
                                        }
                                    }
                                }
                            }

                            // Fixing PLCSCL-135408 "Force strategy old with name instead of symbol leads to 
                            //                      Peripheral output force not possible" in a slightly different place under S7-1200
                            // Check if replaced ident operand had to be converted into a periphery access
                            // Re-fetch operand from ident access for fixup
                            ident = RecreateAsPeripheryAccessIfNeeded(table, storageLine, identAccess);
                        }
                        else if (welratorStorage is IGlobalAccess)
                        {                            
                            // TIA gives a history access (e.g. Archives.Cycles.#CycleTimeMs) of a DirectIoIdent (to a controller IO which
                            // is not accessible in RT context) (see FS CreateSingleTable #1.3.14-18) exactly the same flag as normal IOs (its '.dir':)
                            // TIAPLCLANG-3549 and aside TIAPLCLANG-6333: symString needed for distinction of normal or query idents

                            string symString = identAccess.GetSymbolStringForIdent(welratorStorage);

                            // PLCLIBRARY-165 In case of TRefs we always want to see the symbolic name in the VAT.

                            bool isTRef = VatValidator.IsTRef(ident);

                            // Constant global idents that are not TRefs show only their address,
                            // unless that address is a pointer literal containing "p#".
                            if (!isTRef && !welratorStorage.IsSymbolicOnly && (welratorStorage.IdentState & IdentState.O_Constant) > 0 && 
                                 !string.IsNullOrEmpty(storageLine.DisplayAddressString) && !storageLine.DisplayAddressString.ToLower(CultureInfo.InvariantCulture).Contains("p#"))
                            {
                                // This is a GlobalIdent (e.g. Archive, ItfConst, backupNvStorage)
                                // (TIAPLCLANG-3984)
                                storageLine.DisplayTagString = string.Empty;
                            }
                            else if (!string.IsNullOrEmpty(symString) && !symString.Equals(storageLine.DisplayTagString) && !symString.Equals(storageLine.DisplayAddressString))
                            {
                                storageLine.DisplayTagString = symString;
                            }

                            // PLCLIBRARY-138: Modifier are not accepted at this place
                            if (storageLine.DisplayAddressString != welratorStorage.AbsDispString)
                            {
                                // The address string is always taken from AbsDispString, so any
                                // modifier the user typed is dropped.
                                storageLine.DisplayAddressString = welratorStorage.AbsDispString;
                            }
                        }
                        else if (!String.IsNullOrEmpty(storageLine.DisplayAddressString))
                        {
                            storageLine.DisplayAddressString = ident.Display();
                        }
                        else
                        {
                            // Last way. Everything else should be preferred.
                            // Offsets are not mentioned here, but in the DisplayAddressString above.
                            storageLine.DisplayTagString = ident.Display();
                        }
                    }
                    else // !IWelratorStorage
                    {
                        // yes, a following variable can exist here without an offset.
                        // so there must be the priority to Adress over Symbolic strings.
                        if (!String.IsNullOrEmpty(storageLine.DisplayAddressString))
                        {
                            storageLine.DisplayAddressString = ident.Display();
                        }
                        else
                        {
                            // Last way. Everything else should be preferred.
                            // Offsets are not mentioned here, but in the DisplayAddressString above.
                            storageLine.DisplayTagString = ident.Display();
                        }
                    }

                    // Update formating of line:
                    var tagName = storageLine.DisplayTagString ?? storageLine.DisplayAddressString;
                    // The ident is fetched again because RecreateAsPeripheryAccessIfNeeded may
                    // have replaced it and changed RefId.
                    var operand = identAccess.Get(storageLine.RefId);
                    // TYPEMAX_PLUS_ONE and NONE are the defaults when the operand is neither a
                    // simple nor a global access.
                    var typeClass = TypeClass.TYPEMAX_PLUS_ONE;
                    var operandRange = OperandRange.NONE;
                    var splTypeInfo = operand.TryGetSplTypeInfo();
                    if (operand is ISimpleAccess)
                    {
                        typeClass = ((ISimpleAccess)operand).Type.TypeClass;
                        operandRange = ((ISimpleAccess)operand).Range;
                    }
                    else if (operand is IGlobalAccess)
                    {
                        typeClass = ((IGlobalAccess)operand).Type.TypeClass;
                        // see also ScUtilities.IsPeripheryQuery()
                        operandRange = OperandRange.VALUES_QUERY;
                    }
                    bool setFormat = false;
                    Format formatToSet = Format.AUTO;
                    // For a valid operand, a format that is AUTO or not supported is replaced by
                    // the default. For example, HEX on a type that supports only DEC becomes the
                    // default format.
                    if (operand != null &&
                       !VatValidator.IsSyntaxErrorOperand(tagName, operand) &&
                       !VatValidator.IsDataTypeErrorOperand(operand))
                    {
                        var supportedFormats = splTypeInfo == null ? formatProvider.GetSupportedFormatsFor(typeClass, operandRange) : formatProvider.GetSupportedFormatsFor(splTypeInfo, operandRange);
                        if (storageLine.Format == Format.AUTO || !supportedFormats.Contains(storageLine.Format))
                        {
                            setFormat = true;
                            formatToSet = splTypeInfo == null ? formatProvider.GetDefaultFormatFor(typeClass, operandRange) : formatProvider.GetDefaultFormatFor(splTypeInfo, operandRange);
                        }
                    }
                    else if (storageLine.Format != Format.AUTO)
                    {
                        setFormat = true;
                        formatToSet = Format.AUTO;
                    }

                    if (setFormat)
                    {
                        storageLine.Format = formatToSet;
                    }
                }
                // Lines changed by this pass or by earlier edits are collected here. A line
                // already added above may be added a second time.
                if (storageLine.Dirty)
                {
                    ret.Add(storageLine.UId);
                }
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Rebuilds the ident from the line's text when RefId points to an ident that no longer
        /// exists. RefId 0 means the line has no ident.
        /// </summary>
        private static void RecreateMissingIdentIfNeccessary(IVarLineStorage storage, IIdentAccess identAccess)
        {
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }
            if (identAccess == null)
            {
                throw new ArgumentNullException("identAccess");
            }

            if (storage.RefId == 0)
            {
                return;
            }

            var ident = identAccess.Get(storage.RefId);
            if (ident != null)
            {
                return;
            }

            // The address is preferred over the tag because an address creates a unique ident
            // without symbol resolution.
            var operandString = !string.IsNullOrEmpty(storage.DisplayAddressString) ?
                                     storage.DisplayAddressString :
                                     storage.DisplayTagString;

            // With no text left, the line is unlinked rather than given a dangling RefId.
            if (string.IsNullOrEmpty(operandString))
            {
                storage.RefId = 0;
                return;
            }

            IXRefFactory xRef = new XRefFactory();
            // The cross-reference location uses the line UId as both ids and Count as the access
            // kind, so the new ident is referenced from this line.
            CrossRefLocation? refLocation = xRef.CreateIdentXRefLocation(storage.IsPersistent, storage.UId, storage.UId, CrossRefAccessKind.Count);
            ident = identAccess.CreateIdent(operandString, refLocation);
            if (ident != null)
            {
                storage.RefId = ident.RefId;
            }
            else
            {
                storage.RefId = 0;
            }
        }

        /// <summary>
        /// Only on force tables, for simple IN/OUT accesses whose scope supports it, replaces the
        /// ident with a direct periphery (":p") ident. Returns the ident the line now refers to.
        /// </summary>
        private static IIdent RecreateAsPeripheryAccessIfNeeded(IVarTableStorage table, IVarLineStorage storage, IIdentAccess identAccess)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            var ident = identAccess.Get(storage.RefId);
            if (ident == null)
            {
                return ident;
            }

            // check if we are on ET200S/ET200SP/S7-400H/S7-1500H(F) (i.e. ForceTable) so that automatic peripheral access is needed and optionally create it:
            // TIAPLCLANG-5418: Automatic conversion to peripherals (s. PL 101 SP1)
            if (!table.IsForceTable)
            {
                return ident;
            }
            // convert from simple ident access to removed code that directly accesses the IoSignal alike variables
            if (!(ident is ISimpleAccess))
            {
                return ident;
            }
            var access = (ISimpleAccess)ident;

            // we will only perform this fixup for IO-variables located in input or output address area
            if ((access.Range != OperandRange.IN) &&
                (access.Range != OperandRange.OUT))
            {
                return ident;
            }

            // check if location of periphery access is supported
            // (feature currently only available under S7-300 and S7-1200/1500)
            var scope = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetTargetInfo(table.ControllerTarget).PlcScope;
            // S7-300, S7-300PLUS and S7-1500 use the S7-1200 strategy check; S7-400 uses its own
            // check; other scopes keep the ident.
            if (((scope == PlcScope.S7_300 || scope == PlcScope.S7_300PLUS || scope == PlcScope.S7_1500) &&
                    VarAddressHandlingS71200ForceStrategy.PeripheryAccessSupported(access)) ||
                 ((scope == PlcScope.S7_400) &&
                    VarAddressHandlingS7400ForceStrategy.PeripheryAccessSupported(access)))
            {
                // if any IO-variable is assigned to a symbolic name the VAL service replaces the VarAddress with
                // a direct Periphery-Access Ident (transient):

                // get symbol string from access tag if we have one
                string symString = string.Empty;

                // TIAPLCLANG-5417: TIAPLCLANG-5417: No PA-Access is generated if IO-Var has a symbol and a logical address 
                // in VarTable with ForceStrategy.NameForPeripherals (even in S7-300/400)
                // output display strings with veryfied syntax
                if ((access.TagRef != null) && !access.TagRef.IsTRef)
                {
                    symString = identAccess.GetSymbolStringForIdent(access);
                }

                // TIAPLCLANG-4090: save display string for peripheral ident from modified VAL-line
                var forcedSymString = string.IsNullOrEmpty(symString) ? storage.DisplayAddressString : symString;

                // store original display string value from system constant
                if (!string.IsNullOrEmpty(access.Display()))
                {
                    forcedSymString = access.Display().ToLower(CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(access.AbsDispString))
                {
                    // Case where the Display is completely missing but the absolute diplay string is working results in an overwrite with an empty
                    // string.
                    forcedSymString = access.AbsDispString.ToLower(CultureInfo.InvariantCulture);
                }
                else
                {
                    forcedSymString = string.IsNullOrEmpty(forcedSymString) ? string.Empty : forcedSymString.ToLower(CultureInfo.InvariantCulture);
                }

                // independent of original range: everything is forced to P-range (TIAPLCLANG-4408)
                forcedSymString += ":p";

                // delete all old references to forced ident from symbol
                IXRefFactory xRef = new XRefFactory();
                CrossRefLocation? refLocation = xRef.CreateIdentXRefLocation(storage.IsPersistent, storage.UId, storage.UId, CrossRefAccessKind.Count);
                // The old reference is removed before the new ident is created at the same
                // location, so the line never references two idents.
                identAccess.DeleteReference(access.RefId, refLocation);
                ident = null;
                access = null;

                // TIAPLCLANG-5345: WORKAROUND: force and reffing of symbols changed here (s.below:) 

                // new direct I/O Access ident
                ident = identAccess.CreateIdent(forcedSymString, refLocation);
                // This cast assumes the ":p" string parses to a simple access; a null or different
                // ident would fail here.
                access = (ISimpleAccess)ident;

                // write back new ref id  to line
                storage.RefId = access.RefId;

                // TIAPLCLANG-5345: Replace replace variable name with abs string because IDM dispose modifiers when they are not backed by symbol names.
                storage.DisplayAddressString = access.AbsDispString;

                // TIAPLCLANG-4090:  modified line with saved display string
                if (access.TagRef != null && !access.TagRef.IsTRef && access.TagRef.IsTypeOf("Siemens.Automation.DomainModel.EAMTZTagData"))
                {
                    // get symbol string from access tag if symbol can be constructed
                    storage.DisplayTagString = identAccess.GetSymbolStringForIdent(access);
                }
                else
                {
                    // An empty tag string leaves the address string as the only reference text for
                    // the peripheral access.
                    storage.DisplayTagString = string.Empty; // set invalid
                }
            }

            // TIAPLCLANG-6527: maybe access has changed because of P-Access fixup
            return ident;
        }
    }
}
