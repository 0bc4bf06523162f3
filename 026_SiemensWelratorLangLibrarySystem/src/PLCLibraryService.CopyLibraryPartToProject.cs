using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using VersionCheckResult = Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines.VersionCheckResult;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Implements the methods of both the VELVOTROLibraryServicePrivate and VELVOTROLibraryServiceInternal interface
    /// </summary>
    /// <remarks>It is sufficient to implement this interface as singleton for the complete system. Its lifetime can be controlled by a factory like every other service too.</remarks>
    internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate, VELVOTROLibraryServiceInternal, VELVOTROLibraryService, VELVOTROLibraryServiceInternalUpgrade, IBusinessLogicObjectFactory, IDeletingHook, ICoreHook, IDeleteHook
    {
        #region Private methods

        /// <summary>
        /// Writes the new block number into the copied part and gives it a unique name derived from
        /// the library part. Timestamp changes are locked out while this runs, so renumbering and
        /// renaming do not count as user modifications.
        /// </summary>
        private static void RenumberAndRenameCopiedPart(ICoreObject retObj, ICoreObject libraryPart, int newNumber, bool customerRenumeration, BlockClass dosType)
        {
            IDisposable controller = null;

            IIECPLTimeStamps timeStamps = IecplUtilities.GetIECPLObject(retObj)?.TimeStamps;
            if (null != timeStamps)
            {
                controller = timeStamps.LockoutChanges();
            }

            try
            {
            // A negative number leaves the copied number and AutoNumber untouched.
            if (newNumber > -1)
            {
                string numberPropName;
                // PLC data types keep their number in a different property and have no AutoNumber
                // property, so the AutoNumber handling below is skipped for them.
                if(BlockClass.UDT == dosType)
                {
                    numberPropName = "PlcLanguages.BlockLogic.PLCDatatype.Number";
                }
                else
                {
                    numberPropName = "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.Number";
                }
                IPropertyContainer pc = retObj.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (null != pc)
                {
                    bool autoNumber = true;
                    IPropertyAdapter autoNumberAdapter = null;
                    if (BlockClass.UDT != dosType)
                    {
                        autoNumberAdapter = pc["PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.AutoNumber"];
                        if(null == autoNumberAdapter)
                        {
                            throw new BlockLogicException("Error getting PropertyAdapter 'PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.AutoNumber' from CoreObject of Type '" + retObj.GetType() + "'!");
                        }

                        // AutoNumber is read before the number is written, so the value from the
                        // library part is kept and can be written back below.
                        autoNumber = (bool)autoNumberAdapter.PropertyValue;
                    }
                    IPropertyAdapter numberAdapter = pc[numberPropName];

                    if (null == numberAdapter)
                    {
                        throw new BlockLogicException("Error getting PropertyAdapter '" + numberPropName + "' from CoreObject of Type '" + retObj.GetType() + "'!");
                    }

                    numberAdapter.PropertyValue = newNumber;

                    // enable or disable AutoNumber: If no number was specified in the PLCLibraryFile and the number has changed,
                    // AutoNumber should be enabled. This is realized by using the value of the local variable autoNumber.
                    // If the same number is used (which should only happen if (mis)-using both ways of renumbering (conflicting with each other),
                    // we also need to use autoNumber (for backward compatibility)

                    if (BlockClass.UDT != dosType && !customerRenumeration && autoNumber)
                    {
                        autoNumberAdapter.PropertyValue = autoNumber;
                    }
                }
            }

            // Rename: Only if NOT identical, because otherwise CopyObject-command of TIA-runtime
            // will fail with ComLib.InvalidNameException.
            if (null != libraryPart)
            {
                String libPartName = PLCLibraryUtilities.GetLibraryPartDisplayName(libraryPart);
                // compare the objects name, not the persisted name.
                if (!libraryPart.GetName().Equals(libPartName, StringComparison.OrdinalIgnoreCase) &&
                    !retObj.GetName().Equals(libPartName, StringComparison.OrdinalIgnoreCase))
                {
                    ICodeBlock newPart = (ICodeBlock)IecplUtilities.GetIECPLObject(retObj);

                    newPart
                        .GetService<INamespaceEntity>()

                        .SetEntityName(newPart.PLC.Factory.GetUniqueName(libPartName, dosType));
                }
            }

            }
            finally
            {
            // The lockout is released on normal completion and when an exception is thrown above.
            if (null != controller)
            {
                controller.Dispose();
            }
            }
        }
        private int DetermineNewNumber(ICoreObject libraryPart, ICoreObject controllerTarget, out bool customerRenumeration, BlockClass dosType, int currentNumber, ICoreObject blockParent)
        {
            int minBlockNumber = -1;
            int maxBlockNumber = -1;
            IDictionary<int, Guid> usedBlockNumbersHt = null;
            customerRenumeration = false;

            if (controllerTarget.Persistence.IsProjectConversionActive &&
                m_ControllerTargetBlockedNumbersHt.TryGetValue(controllerTarget, out ISet<int> blockedBlockNumbersHt))
            {
                // During project conversion, numbers blocked for this controller target are
                // skipped as well as numbers already in use; the first free number that passes
                // both checks is returned at once and bypasses the preferred-number logic below.
                GetAvailableNumbersForTarget(controllerTarget, dosType, out minBlockNumber, out maxBlockNumber, out usedBlockNumbersHt);

                IBlockService bServ = blockParent.GetCommonService<IBlockService>();
                for (int i = minBlockNumber; i <= maxBlockNumber; i++)
                {
                    int nextFree = bServ.GetNextFreeBlockNumber(blockParent, dosType, i);

                    // Is nextFree already used or blocked?
                    if (!blockedBlockNumbersHt.Contains(nextFree) && !usedBlockNumbersHt.ContainsKey(nextFree))
                    {
                        return nextFree;
                    }

                    // avoid endless loop
                    if (nextFree >= 0)
                    {
                        i = nextFree;
                    }
                }
            }

            // Minus one means "no new number"; callers and RenumberAndRenameCopiedPart treat any
            // value below zero as keep the current number.
            int newNumber = -1;
            ICoreTypeObjectAttributes typeObjectAttrib = libraryPart.GetParent().GetAttributeSet<ICoreTypeObjectAttributes>();

            // The library information may name a preferred number for this element and version; it
            // is only taken when it is unused in the project and lies within the target's range,
            // and only then is customerRenumeration set.
            int numberInPLCLibraryInformation = m_LibraryContentService.LibraryVersionService.LCSResourceManager.InstructionProfileService.GetPreferredImplementationNumber(PLCLibraryUtilities.GetLibraryPartName(libraryPart), typeObjectAttrib.VersionId);

            if (numberInPLCLibraryInformation > -1)
            {
                // Check: Is the desired number already used by the customer in his project?
                if (!CheckIfNumberIsAlreadyUsed(blockParent, dosType, numberInPLCLibraryInformation, libraryPart, typeObjectAttrib.TypeObjectId.ToString()))
                {
                    GetAvailableNumbersForTarget(controllerTarget, dosType, out minBlockNumber, out maxBlockNumber, out usedBlockNumbersHt);

                    if (numberInPLCLibraryInformation >= minBlockNumber && numberInPLCLibraryInformation <= maxBlockNumber)
                    {
                        newNumber = numberInPLCLibraryInformation;
                        customerRenumeration = true;
                    }
                }
            }

            // Without a preferred number the current number is kept unless it is already used or
            // reserved on the target; only then is a replacement searched.
            if (-1 == newNumber)
            {
                // check if the used numbers have changed (e.g. an FB may never get an DB or SDB number):
                if (CheckIfNumberIsAlreadyUsed(blockParent, dosType, currentNumber, libraryPart, typeObjectAttrib.TypeObjectId.ToString())
                    || CheckIfNumberIsReserved(dosType, currentNumber, controllerTarget)
                )
                {
                    // check for a new current number
                    IGeneralBlockSourceData genBlkAtt = libraryPart.GetAttributeSet<IGeneralBlockSourceData>();

                    // try to use the same number of the LibraryElement. This should always be preferred, because it prevent regenerations.
                    // Check if that crosses a ref-denied-range or is already in use.
                    newNumber = TryToReuseCurrentNumber(genBlkAtt.OriginalPartName, controllerTarget);

                    if (-1 == newNumber)
                    {
                        // The used-number table may already be filled by the preferred-number
                        // branch; it is only fetched when still missing.
                        if (null == usedBlockNumbersHt)
                        {
                            GetAvailableNumbersForTarget(controllerTarget, dosType, out minBlockNumber, out maxBlockNumber, out usedBlockNumbersHt);
                        }

                        IBlockService bServ = blockParent.GetCommonService<IBlockService>();
                        for (int i = minBlockNumber; i <= maxBlockNumber; i++)
                        {
                            int nextFree = bServ.GetNextFreeBlockNumber(blockParent, dosType, i);

                            // Is nextFree already used?
                            if (!usedBlockNumbersHt.ContainsKey(nextFree))
                            {
                                newNumber = nextFree;
                                break;
                            }
                        }
                        // When the scan finds nothing, the first free number from the lower bound
                        // is taken, but only if it does not exceed the upper bound; otherwise the
                        // result stays minus one.
                        if (-1 == newNumber)
                        {
                            int newFreeBlk = bServ.GetNextFreeBlockNumber(blockParent, dosType, minBlockNumber);
                            if (newFreeBlk <= maxBlockNumber)
                            {
                                newNumber = newFreeBlk;
                            }
                        }
                    }
                }
            }
            return newNumber;
        }

        public ICoreObject CopyLibraryPartToProject(ICoreObject libraryPart, ICoreObject projectLibraryTargetProxy, ICoreObject controllerTarget, bool undertakeVersion)
        {
            // When the invalid-version lookup is disabled, the proxy's own version is checked
            // first and any result other than Success yields null without copying anything.
            if (DisableInvalidVersionIdLookup)
            {
                // Perform a version check on the version id of the proxy to copy.
                PlcLibElementVersionId projectVersionId = new PlcLibElementVersionId(projectLibraryTargetProxy.GetAttributeSet<IGenericInterfaceData>().Version);
                VersionCheckResult projectVersionCheckResult = CheckElementVersion(controllerTarget, PlcLibElementTypeId.Empty, projectVersionId);

                if (projectVersionCheckResult != VersionCheckResult.Success)
                {
                    return null;
                }
            }

            // A fresh renumbering table is used for each top-level copy; dependent elements copied
            // in the same call share it.
            return CopyLibraryPartToProject(libraryPart,
                                            projectLibraryTargetProxy,
                                            controllerTarget,
                                            undertakeVersion,
                                            out _,
                                            new Dictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>>());
        }

        /// <param name="libraryPart">Type 'GenericVersionedElementData'</param>
        /// <param name="projectLibraryTargetProxy">Type 'GenericVersionedElementInstructionProxyData'</param>
        /// <param name="controllerTarget">Target to which the mfb elements are to be copied.</param>
        /// <param name="undertakeVersion">Set to TRUE if the PLP elements are to be versioned.</param>
        /// <param name="copied">TRUE if the specified library-element was freshly copied.</param>
        /// <param name="patchedBlocksFxFromNumHt"><Dictionary Key=BlockType, Value=HashTable<Key=BlockNumber, Value=Guid></param>
        /// <exception cref="BlockLogicException" />
        private ICoreObject CopyLibraryPartToProject(ICoreObject libraryPart,
                                                     ICoreObject projectLibraryTargetProxy,
                                                     ICoreObject controllerTarget,
                                                     bool undertakeVersion,
                                                     out bool copied,
                                                     IDictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>> patchedBlocksFxFromNumHt)
        {
            if (libraryPart == null)
            {
                throw new ArgumentNullException(nameof(libraryPart));
            }
            if (!libraryPart.IsTypeOf(CodeBlockData.FullName))
            {
                throw new ArgumentException("Argument is not a '" + CodeBlockData.FullName + "'", nameof(libraryPart));
            }
            if (projectLibraryTargetProxy == null)
            {
                throw new ArgumentNullException(nameof(projectLibraryTargetProxy));
            }
            if (!(projectLibraryTargetProxy.IsTypeOf(IECPLInstructionProxyData.FullName)))
            {
                throw new ArgumentException("Argument is not a '" + IECPLInstructionProxyData.FullName + "'", nameof(projectLibraryTargetProxy));
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            // ensure clean type
            IGeneralBlockSourceData libPartData = libraryPart.GetAttributeSet<IGeneralBlockSourceData>();
            // A null owner proxy means nothing is copied; copied is set to false and null is
            // returned.
            ICoreObject projectLibraryTargetBlockOwnerProxy = GetLibraryTargetBlockOwnerProxy(controllerTarget, projectLibraryTargetProxy, libPartData.OriginalPartName, undertakeVersion);
            if (projectLibraryTargetBlockOwnerProxy == null)
            {
                copied = false;
                return null;
            }
            // Is our lib-element already in the program (via DoL or this mechanism) => take it
            ICoreObject part = LibraryPartAlreadyInProgram(controllerTarget, projectLibraryTargetBlockOwnerProxy, libPartData);
            if (part != null)
            {
                CheckRecreateDependencies(part);
                copied = false;
            }
            else
            {
                IGenericInterfaceData ownerBlockIface = projectLibraryTargetBlockOwnerProxy.GetAttributeSet<IGenericInterfaceData>();
                ICoreTypeObjectAttributes libCoreProps = libraryPart.GetAttributeSet<ICoreTypeObjectAttributes>();

                // The library part must carry the same version guid as the proxy it is copied
                // under; a mismatch is rejected rather than linking the copy to the wrong version.
                if (ownerBlockIface.Version != libCoreProps.VersionId)
                {
                    throw new BlockLogicException("Inconsistency detected: The client tries to copy a foreign part with version guid '" + libCoreProps.VersionId + "' below the proxy with version guid '" + ownerBlockIface.Version + "'");
                }

                copied = true;
                // Only FBs and FCs get a newly determined number and the renumbering patch
                // afterwards.
                bool isClassicLibElement = (BlockType.FB == libPartData.BlockType) || (BlockType.FC == libPartData.BlockType);
                int newNumber = -1;
                bool customerRenumeration = false;

                ICoreContext batLogOutput = controllerTarget.Context;
                {
                    // Directly copy the library part into offline PLC and software unit
                    if (!IsScopeNotOffline(controllerTarget))
                    {
                        ICoreObject nextFreeParent;

                        if (isClassicLibElement &&
                            m_LibraryContentService.LibraryVersionService.VersionStorageIsAllowed(controllerTarget))
                        {
                            ICoreObject blockParent = projectLibraryTargetBlockOwnerProxy.GetParent();

                            // The number is determined and the library part pre-renumbered before
                            // the copy, so the copied object already carries the new number.
                            newNumber = DetermineNewNumber(libraryPart, controllerTarget, out customerRenumeration, libPartData.BlockType.ToBlockClass(), libPartData.Number, blockParent);

                            if (-1 < newNumber)
                            {
                                PreRenumeratePart(libraryPart, newNumber, controllerTarget, int.MaxValue, patchedBlocksFxFromNumHt);
                            }
                        }

                        nextFreeParent = GetAppropriateParent(controllerTarget, libraryPart) ??
                                         FolderService.GetAppropriateFolder(controllerTarget,
                                                                            libraryPart.GetObjectType(),
                                                                            false);

                        // The initialization scope runs the callback for each created object so
                        // the derived-from link to the owner proxy is set during the copy itself.
                        using (new PlcLibraryServiceCopyInitialization(batLogOutput.Id, libraryPart.Id, createdTc =>
                        {
                            DoCopyOrCreateSystemLibraryElementAndSetDerivedFromLink(createdTc, projectLibraryTargetBlockOwnerProxy);
                        }))
                        {
                            ICoreObject[] copiedObjs = nextFreeParent.Context.CopyObjects(new[] { libraryPart }, nextFreeParent);

                            if (copiedObjs == null || copiedObjs.Length == 0)
                            {
                                throw new InvalidOperationException("Couldn't copy part of library element to project");
                            }
                            
                            part = copiedObjs[0];
                        }

                        // Offline copies are checked for a changed interface under an unchanged
                        // sub-minor version; such a case throws NotSupportedException.
                        VerifySubMinorVersion(controllerTarget, part, libraryPart);
                    }
                    // Online-copy
                    else
                    {
                        ICoreObject nextFreeParent = FolderService.GetAppropriateFolder(controllerTarget, libraryPart.GetObjectType(), false);
                        IGeneralBlockSourceData genBlkAtt = libraryPart.GetAttributeSet<IGeneralBlockSourceData>();

                        using (new PlcLibraryServiceCreateInitialization(batLogOutput.Id, libCoreProps.VersionId, genBlkAtt.OriginalPartName, (createdTc) =>
                        {
                            DoCopyOrCreateSystemLibraryElementAndSetDerivedFromLink(createdTc, projectLibraryTargetBlockOwnerProxy);
                        }))
                        {
                            part = CreateCopy.CreateCopyObject(libraryPart, nextFreeParent);
                        }
                    }

                    // Runs for both offline and online copies; newNumber is still minus one for
                    // online copies and for non-classic elements, so those are only renamed.
                    RenumberAndRenameCopiedPart(part, libraryPart, newNumber, customerRenumeration, libPartData.BlockType.ToBlockClass());
                }
                IEnumerable<ICoreObject> newMfbUdtInOnlineScope = CopyMfbUdtAndSetLink(part, libraryPart, controllerTarget, undertakeVersion, patchedBlocksFxFromNumHt);

                // The callees and the data types copied for the part are merged without
                // duplicates, so each object is patched only once.
                IEnumerable<ICoreObject> callees = CopyReferencedCalleesAndSetLink(projectLibraryTargetProxy, libraryPart, controllerTarget, undertakeVersion, patchedBlocksFxFromNumHt);

                List<ICoreObject> newObjs = new List<ICoreObject>(callees);
                foreach (ICoreObject x in newMfbUdtInOnlineScope)
                {
                    if(!newObjs.Contains(x))
                    {
                        newObjs.Add(x);
                    }
                }

                // The renumbering patch applies only to offline classic elements, matching the
                // condition under which a new number was determined.
                if (isClassicLibElement && !IsScopeNotOffline(controllerTarget))
                {
                    RenumerationPatchOfCopiedPart(part,
                                                  controllerTarget,
                                                  newObjs,
                                                  patchedBlocksFxFromNumHt);
                }
            }
            return part;
        }

        /// <remarks>
        /// This method serves as a consistency check, that the minorVersion is not enough to ensure consistent code updates. TIA libElements generator writes also UV lib. elements in a different <code>libProj</code> for different sub-minor versions. (by accident) For the TIA-potenzi import, the sub-minor can be identical with different content.
        /// </remarks>
        /// <exception cref="NotSupportedException" />
        private void VerifySubMinorVersion(ICoreObject controllerTarget, ICoreObject libraryPartInProject, ICoreObject libraryPart)
        {
            ICoreObject newLibRoot = InterfaceModelHelper.GetLibraryRootPart(libraryPartInProject);
            IInterfaceVersionData newLibVersion = InterfaceModelHelper.GetRootData(newLibRoot);
            DateTime newModified = libraryPartInProject.GetAttributeSet<ITimestampData>().InterfaceModified;

            // Equal InterfaceModified timestamps mean the copy matches its library root, and
            // nothing more is checked.
            if (newLibVersion.InterfaceModified == newModified)
                return;

            String originalPartName = libraryPartInProject.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;

            // When both objects share one persistence, the library part is replaced by the element
            // in use under the controller target, so the comparison and the message refer to that
            // element.
            if (libraryPart.Persistence == libraryPartInProject.Persistence)
            {
                Guid id = libraryPartInProject.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId;

                ICoreObject plcType = FindPlcTypeByVersionGuid(id, controllerTarget)?.CoreObject;

                if (null == plcType)
                {
                    // The version is not used anywhere in the project below controller target
                    return;
                }

                // re-read the confusing library element for the error message
                libraryPart = GetPartFromPnvInstructionProxy(plcType, originalPartName, controllerTarget);
            }

            ICoreObject oldLibRoot = InterfaceModelHelper.GetLibraryRootPart(libraryPart);

            // A differing timestamp is only an error when both roots have the same name, that is,
            // the same sub-minor version.
            if (oldLibRoot.GetName() == newLibRoot.GetName())
            {
                throw new NotSupportedException("Consistency failure: found lib element '" + originalPartName +
                    "' where InterfaceModified timestamp differs between project and system library (new=" + newModified + "), " +
                    "but same sub-minor version V" + oldLibRoot.GetAttributeSet<IInterfaceLibraryData>().Version + "!\n" +
                    "This is against the lib element rules and must be corrected by the writer of the lib element!\n" +
                    "Workaround: call IECPLPlugIn 'Remove all library elements'");
            }
        }

        private void CheckRecreateDependencies(ICoreObject part)
        {
            // The externals flag is reset to false, and its previous value decides whether
            // dependencies must be regenerated.
            bool recreateDependencies = MakeUtilities.SetCheckExternals(part, false);

            // Enforce regeneration?
            if (recreateDependencies)
            {
                RecreateDependencies(part);
            }
        }

        /// <summary>
        /// Recreates all callees in an offline part, also recursive. This is necessary for example if target or upgrade path have
        /// changed. This method can be called for already copied elements too if subcallee upgrade is
        /// not possible but FB/FC has upgraded itself (because not all interfaces have changed)
        /// </summary>
        /// <param name="part">The part that is to be recreated.</param>
        public void RecreateDependencies(ICoreObject part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            if (part.IsTRef)
            {
                throw new ArgumentException("part is a TRef!", "part");
            }
            ICoreObject parent = part.GetLinkedObject(CoreObject.IsDerivedFrom);
            if (parent == null)
            {
                throw new ArgumentException("part is not a system library element!");
            }
            ICoreObject target = part.GetTarget();
            if (IsScopeNotOffline(target))
            {
                throw new BlockLogicException("method is intended to be used for OFFLINE cases only!");
            }

            // Data types are refreshed first; callees are recopied only for FB, FC, DB and SDB,
            // from the original root found through the derived-from chain of the parent.
            IDictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>> patchedBlocksFxFromNumHt = new Dictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>>();
            CopyMfbUdtAndSetLink(part, part, target, false, patchedBlocksFxFromNumHt);
            IGeneralBlockSourceData libPartData = part.GetAttributeSet<IGeneralBlockSourceData>();
            switch (libPartData.BlockType)
            {
                case BlockType.Undefined:
                    break;
                case BlockType.FB:
                case BlockType.FC:
                case BlockType.DB:
                case BlockType.SDB:
                    ICoreObject parentEnvelope = parent.GetLinkedObject(CoreObject.IsDerivedFrom);
                    ICoreObject originalRoot = GetPartFromIECPLInstruction(parentEnvelope, libPartData.OriginalPartName, target, true);
                    CopyReferencedCalleesAndSetLink(parentEnvelope, originalRoot, target, false, patchedBlocksFxFromNumHt);
                    break;
                case BlockType.FBD:
                case BlockType.LAD:
                    break;
                // Any block type not listed is rejected, so new block types must be added here
                // explicitly.
                default:
                    throw new ArgumentException("part has an unexpected BlockType!");
            }
        }

        /// <summary>
        /// Find or copy a library object from an instruction library into the project.
        /// </summary>
        /// <param name="typeName">Name of the type, usually composed from namespace + name.</param>
        /// <param name="parent">Parent object of references library element.</param>
        /// <param name="libNamespace">Namespace of the library element.</param>
        /// <param name="undertakeVersion">Should the type be versioned in the project.</param>
        /// <returns>Library type found, otherwise NULL</returns>
        public ICoreObject FindAndCopyLibraryType(String typeName, ICoreObject parent, LibraryElementNamespace libNamespace, bool undertakeVersion)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(nameof(typeName));
            }
            ICoreObject libType = null;
            // During library generation a null parent means a dependency was requested before it
            // was created, so the generation order must change.
            if (parent == null && ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                throw new BlockLogicException("Searching for LibraryElement: '" + typeName + "'. This seems to be an element, which is used by other elements. Please create such elements first and change order in *.libProj (obsolete: use DirectoryOrder.xml and FileOrder.xml)");
            }
            // Outside library generation a null parent is not caught here and fails on this call.
            ICoreObject target = parent.GetTarget();

            // The lookup uses the upper-case form of the type name.
            string upperTypeName = typeName.ToUpperInvariant();

            ICoreObject coObjForLib = FindLibElementInternal(upperTypeName, target, libNamespace);
            // Built-in elements are found but never copied, so null is returned for them.
            if ((coObjForLib != null) && (PLCLibraryUtilities.IsBuiltIn(coObjForLib) == false))
            {
                libType = CopyLibraryObjectToProjectInternal(coObjForLib, parent, undertakeVersion);
            }
            return libType;
        }

        /// <summary>
        /// Find or copy a library object from an instruction library into the project.
        /// </summary>
        /// <param name="type">Block class of the desired library element.</param>
        /// <param name="number">Number of desired block (usually only for test purposes).</param>
        /// <param name="parent">Parent object of references library element.</param>
        /// <param name="undertakeVersion">Should the type be versioned in the project.</param>
        /// <returns>Library type found, otherwise NULL</returns>
        public ICoreObject FindAndCopyLibraryType(BlockClass type, int number, ICoreObject parent, bool undertakeVersion)
        {
            ICoreObject libType = null;

            if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                // During library generation a number of minus one only probes the library and
                // returns null; any other number means a dependency was requested too early.
                if (-1 == number)
                {
                    // Special case for TypeObject Elements: This call only checks the library. It should not fail (besides VersionChecks).
                    return null;
                }
                throw new BlockLogicException("Searching for LibraryElement with BlockType: '" + type.ToString() + "' and Number: " + number.ToString() + ". This seems to be an element, which is used by other elements. Please create such elements first and change order in *.libProj (obsolete: use DirectoryOrder.xml and FileOrder.xml)");
            }

            ICoreObject libElement = m_LibraryContentService.FindLibraryElement(type, number, parent.GetTarget(), false);
            if (null != libElement)
            {
                libType = CopyLibraryObjectToProjectInternal(libElement, parent, undertakeVersion);
            }

            return libType;
        }

        #endregion Private methods
    }
}
