/*
 * Creates instruction idents from library elements: persistent ones tied to a cross-reference
 * location, temporary ones without a location, built-in temporary ones, and idents for blocks
 * found by name. Both public CreateInstruction overloads end in CreateInstructionInternal, which
 * lets LibraryHelper check or replace the block and then reuses an ident found by type and version
 * GUIDs or builds a new one through CreateInstructionIdent. That method works out failsafe and
 * symbol information, then branches to the persistent chain ending in CreatePersInstructionIdent
 * or to CreateTempInstruction plus dictionary registration. Persistent and temporary idents take
 * reference ids from separate providers, and each ident state comes from a library version check
 * fed by proxy validation.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
    using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    [LogicalModule("LibraryIdentFactoryImpl", SubsystemKind.Internal, null)]
    internal class LibraryIdentFactoryImpl : IdentFactoryImplBase, ILibraryIdentFactory
    {
        /// <summary>
        /// Backing field for the FbtFactory property; it stays null until that property is first
        /// read.
        /// </summary>
        private IFbtFactory m_FbtFactory;

        /// <summary>
        /// Built once in the constructor from the library service and target, and used to check
        /// blocks and read instruction data before idents are made.
        /// </summary>
        protected LibraryHelper LibraryHelper { get; set; }

        internal LibraryIdentFactoryImpl(
            BaseIdentFactory identFactory,
            IRefIdProvider persRefIdProvider,
            IRefIdProvider tempRefIdProvider)
            : base(identFactory, persRefIdProvider, tempRefIdProvider)
        {
            this.LibraryHelper = new LibraryHelper(this.MyBaseIdentManager.LibService, this.MyBaseIdentManager.Target);
        }

        /// <summary>
        /// Lazily created on first access; GetNewRefId is passed as the callback, so the factory
        /// draws ref ids from the same persistent and temporary providers as this class.
        /// </summary>
        private IFbtFactory FbtFactory => this.m_FbtFactory ??= new FbtFactory(this.MyBaseIdentManager, this.GetNewRefId);

        /// <summary>
        /// Sets the proxy on the temp data according to the library element's type, creates the
        /// instruction inside a transaction, queues its Added event, then raises the symbol
        /// information counters. A null element or one of another type leaves the proxy as it
        /// already is.
        /// </summary>
        public IInstruction CreatePersInstructionIdent(
            TempInstructionData instructionTempData,
            ICoreObject libraryElement,
            bool inheritVersion)
        {
            if (libraryElement != null
                && (libraryElement.GetObjectType().Id == InstructionData.TypeId))
            {
                // The type's version id, prefixed with "VGUID:", is the key under which the
                // library service finds and copies that version into the context object.
                var typeVersionId = libraryElement.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId;

                var instructionProxy = this.MyBaseIdentManager.LibService.FindAndCopyLibraryType("VGUID:" + typeVersionId.ToString(), this.MyBaseIdentManager.ExternalContext.ContextObject, LibraryElementNamespace.BuildingBlock, inheritVersion);

                // If the copy yields nothing the proxy stays unchanged, and the instruction is
                // still created below.
                if (instructionProxy != null)
                {
#pragma warning disable PC005 // Accessing TargetCoreObject is restricted to adapter classes in target communication.
                    instructionTempData.Proxy = instructionProxy;
#pragma warning restore PC005 // Accessing TargetCoreObject is restricted to adapter classes in target communication.
                }
            }
            else if (libraryElement != null
                && libraryElement.GetObjectType().Id == IECPLInstructionProxyData.TypeId)
            {
                // The element is already an instruction proxy, so it is used directly without a
                // library copy.
                instructionTempData.Proxy = libraryElement;
            }

            Instruction instruction;
            using (this.MyIdentManager.Transaction())
            {
                instruction = new Instruction(instructionTempData);

                instruction.SetIdentManager(this.MyBaseIdentManager);
                // OnIdentCreated returns a dispatcher for the Added notification; appending it to
                // the active dispatcher queues those events inside the same transaction as the
                // creation.
                IIdentEventDispatcher dispatcher = this.MyIdentManager.OnIdentCreated(Automation.ObjectFrame.Notification.NotificationType.Added, instruction);

                // ReSharper disable once PossibleNullReferenceException
                this.MyIdentManager.ActiveEventDispatcher.AppendEvents(dispatcher);
            }

            // The values are read from LibElement on the temp data, not from the proxy set above.
            IecplPartSymbolInformationValues infoValues = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValuesFromIecplInstructionData(instructionTempData.LibElement);

            // The counter rises at most once per call: an IecplPartSymbolInformationRequired of 2
            // still gives a single increment.
            if (instruction.IsSymbolInformationRequired || infoValues.IecplPartSymbolInformationRequired > 0)
            {
                this.MyIdentManager.SetSymbolInformationCounter(BinaryCounter.Increment);
            }

            // Checked independently of the previous test, so one instruction can raise both
            // counters.
            if (instruction.IsSymbolInformationPathRequired || infoValues.IecplPartSymbolInformationPathRequired > 0)
            {
                this.MyIdentManager.SetSymbolInformationPathCounter(BinaryCounter.Increment);
            }

            return instruction;
        }

        /// <summary>
        /// Only FC, FB, UDT and DB block classes are handled; any other class returns null. With a
        /// location the library type is copied into the target; without one the element is only
        /// looked up and its core object used. Both paths then call the block overload with
        /// inheritVersion false.
        /// </summary>
        public IInstruction CreateInstruction(CrossRefLocation? xrefLocation, BlockClass blType, int blockNumber)
        {
            if (blType == BlockClass.Fc
                || blType == BlockClass.Fb
                || blType == BlockClass.Udt
                || blType == BlockClass.Db)
            {
                ICoreObject libBlock = null;

                if (xrefLocation.HasValue)
                {
                    libBlock =
                                this.MyBaseIdentManager.LibService.FindAndCopyLibraryType(blType, blockNumber,
                                    this.MyBaseIdentManager.Target, false);
                }
                else
                {
                    VELVOTROLibraryElement libBlockElement = this.MyBaseIdentManager.LibService.FindPlcLibraryElement(blType, blockNumber, this.MyBaseIdentManager.Target);

                    if (libBlockElement != null)
                    {
                        libBlock = libBlockElement.CoreObject;
                    }
                }

                if (libBlock != null)
                {
                    return this.CreateInstruction(xrefLocation, libBlock, false);
                }
            }

            // Also reached when neither lookup found a library block.
            return null;
        }

        protected IInstruction CreateInstructionInternal(CrossRefLocation? xrefLocation, ICoreObject block, bool inheritVersion)
        {
            // A missing cross-reference location is what marks the request as temporary throughout
            // this method.
            var isTempInstruction = !xrefLocation.HasValue;

            // The helper may replace block through ref; a false result aborts with null before any
            // transaction is opened.
            if (!this.LibraryHelper.CheckAndCorrectLibBlockForInstructionCreation(ref block, isTempInstruction))
            {
                return null;
            }

            // If MyIdentManager is null, the using statement receives null and no transaction is
            // opened; the language allows a null resource here.
            using (this.MyIdentManager?.OpenTransaction())
            {
                InstructionBaseData instructionBaseData = this.LibraryHelper.GetInstructionBaseData(block);

                // Temporary requests ignore persistent idents; persistent requests accept either
                // kind.
                IInstruction instructionIdent = this.MyBaseIdentManager.IdentRepository.FindInstructionByGuids(instructionBaseData.TypeGuid, instructionBaseData.VersionGuid,
                    isTempInstruction ? IdentSearchMode.DoNotCheckPers : IdentSearchMode.FindPersOrTemp);

                if (instructionIdent != null)
                {
                    // A persistent request that finds a persistent ident gains the new location.
                    // Any other hit, including a persistent request that finds only a temporary
                    // ident, calls AddReference and returns that temporary ident.
                    if (!isTempInstruction && instructionIdent.IsPersistent())
                    {
                        instructionIdent.AddLocation(xrefLocation.Value);
                    }
                    else
                    {
                        instructionIdent.AddReference();
                    }

                    return instructionIdent;
                }

                // A new ident is built only when the repository had no match.
                return this.CreateInstructionIdent(xrefLocation, block, instructionBaseData, inheritVersion);
            }
        }

        private IInstruction CreateInstructionIdent(CrossRefLocation? xrefLocation, ICoreObject libraryElement, InstructionBaseData instructionBaseData, bool inheritVersion)
        {
            bool failsafe = false;

            string type = PLCLibraryUtilities.GetType(this.LibraryHelper.GetIecplInstructionData(libraryElement));

            TypeOfSymbolInformation symbolInformation = this.GetSymbolInformation(libraryElement);

            // Only the exact type string "F" marks the instruction failsafe; null or empty leaves
            // it false.
            if (!string.IsNullOrEmpty(type) && type.Equals("F"))
            {
                failsafe = true;
            }

            if (xrefLocation.HasValue)
            {
                return this.CreatePersistentInstructionIdent(xrefLocation.Value, libraryElement, instructionBaseData, symbolInformation, inheritVersion, failsafe);
            }

            // This temporary path always passes isBuiltIn false, so the version check runs for it.
            IInstruction instruction = this.CreateTempInstruction(
                instructionBaseData.Name,
                failsafe,
                instructionBaseData.GenericInterface,
                symbolInformation,
                libraryElement,
                false);

            // Temporary instructions are registered in the dictionary here; the persistent branch
            // returns before this point.
            this.IdentDictionaryFacade.Add(instruction);

            return instruction;
        }

        private TypeOfSymbolInformation GetSymbolInformation(ICoreObject libraryElement)
        {
            return FetchSymbolInformation.GetSymbolInformation(libraryElement, this.MyBaseIdentManager.LibService, this.MyBaseIdentManager.Context.Target.TargetCoreObject);
        }

        private IInstruction CreatePersistentInstructionIdent(CrossRefLocation xrefLocation, ICoreObject libraryElement, InstructionBaseData instructionBaseData, TypeOfSymbolInformation symbolInfo, bool inheritVersion, bool failsafe)
        {
            // Persistent idents take their ref id from the persistent provider, unlike
            // CreateTempInstruction.
            int refId = this.RefIdProviderPersIdents.GetNewRefId();

            var instructionTempData = IdentModelDataProvider.CreateTempInstructionData(instructionBaseData.Name, failsafe,
                instructionBaseData.GenericInterface, symbolInfo, false, refId, xrefLocation);

            // isBuiltIn is false, so the state always comes from the library version check of the
            // object id and version on the temp data.
            instructionTempData.IdentState = this.GetIdentStateForInstruction(libraryElement, instructionTempData.LibraryObjectId, instructionTempData.Version, false);

            // The location list starts with only this location; later matches for the same GUIDs
            // add theirs through AddLocation.
            instructionTempData.XRefLocationsEnumerable = new List<CrossRefLocation> { xrefLocation };

            return this.CreatePersInstructionIdent(instructionTempData, libraryElement, inheritVersion);
        }

        /// <summary>
        /// Built-in instructions skip the version check and are type-valid. The conditional
        /// operator means ValidateInstructionProxy runs only on the non-built-in branch, and its
        /// result is handed to the version checker.
        /// </summary>
        private IdentStates GetIdentStateForInstruction(ICoreObject instructionProxy, Guid objectGuid, Guid versionGuid, bool isBuiltIn)
        {
            return !isBuiltIn
                ? LibraryVersionChecker.CheckLibraryVersion(this.MyBaseIdentManager.LibService, this.MyBaseIdentManager.Target, objectGuid, versionGuid, this.ValidateInstructionProxy(instructionProxy))
                : IdentStates.IsTypeValid;
        }

        /// <summary>
        /// The checks run in order and the first match wins: an online parent yields IsTypeValid, a
        /// TRef yields IsTRef, a non-proxy object yields IsTypeValid, and otherwise the library
        /// service decides between IsCostumerForbidden and IsTypeValid.
        /// </summary>
        private IdentStates ValidateInstructionProxy(ICoreObject instructionProxy)
        {
            if (this.MyBaseIdentManager.HasOnlineParent)
            {
                return IdentStates.IsTypeValid;
            }

            if (instructionProxy.IsTRef)
            {
                return IdentStates.IsTRef;
            }

            if (!instructionProxy.IsTypeOf(IECPLInstructionProxyData.FullName))//should never happen because this method just call if it is an instruction proxy
            {
                return IdentStates.IsTypeValid;
            }

            return this.MyBaseIdentManager.LibService.IsCostumerForbiddenInstructionCall(instructionProxy) ? IdentStates.IsCostumerForbidden : IdentStates.IsTypeValid;
        }

        /// <summary>
        /// Public entry point; all checks, reuse and creation happen in CreateInstructionInternal.
        /// </summary>
        public IInstruction CreateInstruction(CrossRefLocation? xrefLocation, ICoreObject block, bool inheritVersion)
        {
            return this.CreateInstructionInternal(xrefLocation, block, inheritVersion);
        }

        /// <summary>
        /// Takes its ref id from the temporary provider and stores libBlock as LibElement. The
        /// instruction is not added to the dictionary here; callers do that.
        /// </summary>
        internal IInstruction CreateTempInstruction(string name, bool failsafe, IGenericInterfaceData genericInterfaceData, TypeOfSymbolInformation symbolInfo, ICoreObject libBlock, bool isBuiltIn = false)
        {
            int refId = this.RefIdProviderTempIdents.GetNewRefId();

            TempInstructionData instructionTempData = IdentModelDataProvider.CreateTempInstructionData(name, failsafe, genericInterfaceData, symbolInfo, isBuiltIn, refId);

            instructionTempData.LibElement = libBlock;
            IdentStates identState = this.GetIdentStateForInstruction(libBlock, genericInterfaceData.LibraryObjId, genericInterfaceData.Version, isBuiltIn);

            var instruction = new Instruction(instructionTempData) { IdentState = identState };
            instruction.SetIdentManager(this.MyBaseIdentManager);

            return instruction;
        }

        public IInstruction CreateTempBuiltInInstruction(string instructionString)
        {
            // When the context is not an ICodeBlockInternal, the lookup is made with
            // LibraryElementNamespace.Invalid.
            var codeBlock = this.MyBaseIdentManager.ExternalContext.ContextBL as ICodeBlockInternal;
            LibraryElementNamespace libraryElementNamespace = codeBlock != null ? codeBlock.LibraryElementNamespace : LibraryElementNamespace.Invalid;

            VELVOTROLibraryElement libBlockElement = this.MyBaseIdentManager.LibService.FindPlcLibraryElement(instructionString, this.MyBaseIdentManager.Target, libraryElementNamespace);
            if (libBlockElement == null)
            {
                return null;
            }

            // Elements that are found but are not built-in return null rather than a normal
            // instruction.
            if (!PLCLibraryUtilities.IsBuiltIn(libBlockElement.CoreObject))
            {
                return null;
            }

            var genericInterface = libBlockElement.CoreObject.GetAttributeSet<IGenericInterfaceData>();

            // An existing temporary instruction with the same GUIDs is reused, gets AddReference,
            // and is returned before any new ref id is taken.
            IInstruction tempInstr = this.MyBaseIdentManager.IdentRepository.FindInstructionByGuids(genericInterface.LibraryObjId, genericInterface.Version, IdentSearchMode.DoNotCheckPers);

            if (tempInstr != null)
            {
                ((Instruction)tempInstr).AddReference();
                return tempInstr;
            }

            bool failsafe = PLCLibraryUtilities.GetType(libBlockElement.CoreObject).Equals("F");
            TypeOfSymbolInformation symbolInfo = this.GetSymbolInformation(libBlockElement.CoreObject);

            // isBuiltIn true makes the ident state IsTypeValid without a version check.
            tempInstr = this.CreateTempInstruction(libBlockElement.CoreObject.GetName(), failsafe,
                genericInterface, symbolInfo, libBlockElement.CoreObject, true);
            this.IdentDictionaryFacade.Add(tempInstr);

            return tempInstr;
        }

        /// <summary>
        /// Finds a block by name and dispatches on its type: instruction proxies go to
        /// CreateInstruction with the given location, instruction data only when no location
        /// exists, function block templates to the FbtFactory, and anything else returns null. An
        /// IECPLInstructionData block found with a location therefore falls through and returns
        /// null.
        /// </summary>
        public IIdent CreateIdentOfFoundLibBlock(CrossRefLocation? xRefLocation, string name)
        {
            ICoreObject block = new BlockLookup(this.MyBaseIdentManager.ExternalContext.ContextObject)
                .FindLibraryBlockByName(name, xRefLocation.HasValue, this.MyBaseIdentManager.HasOnlineParent);

            if (block == null)
            {
                return null;
            }

            if (block.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                return this.CreateInstruction(xRefLocation, block, false);
            }

            if (!xRefLocation.HasValue && block.IsTypeOf(IECPLInstructionData.FullName))
            {
                return this.CreateInstruction(null, block, false);
            }

            if (block.GetObjectType().Id == FunctionBlockTemplateData.TypeId)
            {
                return this.FbtFactory.CreateFbtBlock(xRefLocation, name, block);
            }

            return null;
        }

        /* Helper Method */
        private int GetNewRefId(IdentPersistence identPersistence)
        {
            // Maps a persistence kind to its provider; any value other than Persistent or
            // Temporary throws IdentManagerException.
            switch (identPersistence)
            {
                case IdentPersistence.Persistent:
                    return this.RefIdProviderPersIdents.GetNewRefId();
                case IdentPersistence.Temporary:
                    return this.RefIdProviderTempIdents.GetNewRefId();
                default:
                    throw new IdentManagerException("RefId creation failed because kind of RefId is not specified.");
            }
        }
    }
}
