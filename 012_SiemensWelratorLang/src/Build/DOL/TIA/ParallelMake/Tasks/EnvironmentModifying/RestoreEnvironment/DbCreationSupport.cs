using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal.Make;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.InstructionSet.Service.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    // Handles the recreation of referenced data blocks during the make process.
    internal class DbCreationSupport : IDbCreationSupport
    {
        private const string FailsafeDomainPropertyUpdateDb = "UpdateDB";
        private const string CompilableGeneratorRse = "RSE";


        /// <summary>
        /// Recreates all data blocks referenced by the given code block when they are missing.
        /// </summary>
        public (int, List<BlockLogicError>) RecreateReferencedDbs(ICodeBlock callerBlock)
        {
            // Only the count of created blocks leaves this method; the list itself is never
            // returned, so a null result from creation simply does not count.
            var createdDataBlocks = new List<IDataBlock>();
            var caughtErrors = new List<BlockLogicError>();

            IEnumerable<IAufDBBlock> allDbRefsOfCodeblock = GetListOfRecreatableAufDbs(callerBlock);

            foreach (var calleeDb in allDbRefsOfCodeblock)
            {
                IIECPLObject calleeSourceBlock;
                // The source lookup depends on the operand kind: instance DBs go through the
                // function block, UDT-based DBs through a same-named UDT, and system-type DBs
                // through a library copy.
                switch (calleeDb.Type.TypeClass)
                {
                    case TypeClass.TC_AUF_DB:
                    case TypeClass.TC_AUF_PART_DB:
                        calleeSourceBlock = GetSourceFbOfDb(callerBlock, calleeDb);
                        break;
                    case TypeClass.TC_UDT_DATABLOCK:
                        calleeSourceBlock = GetSourceFbOfUdt(callerBlock, calleeDb);
                        break;
                    case TypeClass.TC_SDT_DATABLOCK:
                        calleeSourceBlock = GetSourceFbOfSdt(callerBlock.PLC, calleeDb);
                        break;
                    default:
                        calleeSourceBlock = null;
                        break;
                }

                // A source whose make responsibility is "RSE" is never recreated here; the caller
                // gets NotApplicableInSafetyContext for it, and the loop continues with the next
                // operand.
                if (calleeSourceBlock != null && calleeSourceBlock.BuildInfo.MakeResponsibility ==  CompilableGeneratorRse)
                {
                    caughtErrors.Add(BlockLogicError.NotApplicableInSafetyContext);
                }
                else if (calleeSourceBlock != null)
                {
                    // When datablock is not there and there is fb, create db
                    var dataBlock = CreateDataBlock(callerBlock, calleeDb, calleeSourceBlock, calleeDb.GetBlock());

                    if (dataBlock != null)
                    {
                        createdDataBlocks.Add(dataBlock);
                    }
                }
            }

            return (createdDataBlocks.Count, caughtErrors);
        }

        /// <summary>
        /// Retrieves all DB operands that may be recreated.
        /// </summary>
        internal IEnumerable<IAufDBBlock> GetListOfRecreatableAufDbs(ICodeBlock callerBlock)
        {
            var listOfRecoverableDbRefs = new List<IAufDBBlock>();
            // The read registration must stay open for the whole enumeration, because the idents
            // are read inside the using scope.
            var identManager = (IIdentManager)((IIECPLObject)callerBlock).IdentManager;
            using (identManager.Register(IdentManagerRegisterMode.Read))
            {
                IEnumerable<IAufDBBlock> allDbRefs = identManager.EnumerateIdents<IAufDBBlock>();
                foreach (IAufDBBlock dbRef in allDbRefs)
                {
                    ICoreObject blk = dbRef.GetBlock();

                    // Only type references with a known type name can be recreated; a null block
                    // or a real block needs no work.
                    if (blk == null || !blk.IsTRef || dbRef.Type.Name == null)
                    {
                        continue; //no necessity to recreate a missing/known db
                    }

                    // if access event at db not existing, then it cannot be a proxy
                    if (!HasXRefLocationWithAccessKind(dbRef, CrossRefAccessKind.RefAddressV4))
                    {
                        continue;
                    }
                    // A DB that already exists by name in the PLC is skipped, so nothing is ever
                    // created twice.
                    IIECPLObject gDbFromPlc = FindBlockByName(callerBlock, BlockClass.BC_DB, dbRef.Name);

                    if (gDbFromPlc == null)
                    {
                        listOfRecoverableDbRefs.Add(dbRef);
                    }
                }
            }

            return listOfRecoverableDbRefs;
        }

        /// <summary>
        /// Returns the source function block, typically represented by an UDT, of the given operand or null if not found.
        /// </summary>
        private IIECPLObject GetSourceFbOfUdt(ICodeBlock callerBlock, ITypeOperand operand)
        {
            IIECPLObject calleeSourceBlock = FindBlockByName(callerBlock, BlockClass.BC_FUDT, operand.Type.Name);
            return calleeSourceBlock;
        }

        /// <summary>
        /// Returns the system data type of the given operand copied from the library or null if not found.
        /// </summary>
        private IIECPLObject GetSourceFbOfSdt(VELVOTROInfo plc, ITypeOperand operand)
        {
            IIECPLObject calleeSourceBlock;
            // Both library lookups also search the project and prefer the block version held in
            // the library.
            var udtPlvID = new PlcLibElementVersionId(operand.VersionGUID);
            const LookupOption option = LookupOption.IncludeProject | LookupOption.PreferBlockVersionInLibrary;
            calleeSourceBlock = plc.PlcLibrary.CopyToPlc(udtPlvID, option)?.ConcretePart as ISystemDataType;
            return calleeSourceBlock;
        }

        /// <summary>
        /// Returns the source function block of the given DB operand or null if not found or if its recreation is prohibited.
        /// </summary>
        private IIECPLObject GetSourceFbOfDb(ICodeBlock callerBlock, ITypeOperand calleeDb)
        {
            ICodeBlock calleeSourceBlock = null;

            // With an empty version GUID the library is skipped, and only the name lookup below
            // can find a source.
            if (calleeDb.VersionGUID != Guid.Empty)
            {
                var dbPlvID = new PlcLibElementVersionId(calleeDb.VersionGUID);
                const LookupOption option = LookupOption.IncludeProject | LookupOption.PreferBlockVersionInLibrary;
                calleeSourceBlock = callerBlock.PLC.PlcLibrary.CopyToPlc(dbPlvID, option)?.ConcretePart as ICodeBlock;
                if (calleeSourceBlock == null)
                {
                    if (calleeDb.Type.TypeClass == TypeClass.TC_AUF_DB)
                    {
                        // Only the low 16 bits of the type's Rid are kept as the block number; for
                        // example 0x0003002A becomes 42.
                        int lidOnly = (int)calleeDb.Type.Rid & 0xFFFF;
                        var fbLookupById = new LookupByAddress(BlockClass.FB, lidOnly);
                        calleeSourceBlock = callerBlock.PLC.PlcLibrary.CopyToPlc(fbLookupById, option)?.ConcretePart as ICodeBlock;
                    }
               }
            }

            // Plain instance DBs never fall back to a lookup by name; only the other kinds try a
            // shared BRIVOBEX data block with the type name.
            if (calleeSourceBlock == null && calleeDb.Type.TypeClass != TypeClass.TC_AUF_DB)
            {
                calleeSourceBlock = FindBlockByName(callerBlock, BlockClass.BC_BRIVOBEX_SHARED_DATABLOCK, calleeDb.Type.Name) as ICodeBlock;
            }

            if (calleeSourceBlock == null)
            {
                return null;
            }

            // A fail-safe source block is refused unless its UpdateDB domain property exists and
            // is true.
            if (IsConditionalFailsafeDbRecreationProhibited(calleeSourceBlock))
            {
                return null; 
            }

            return calleeSourceBlock;
        }

        /// <summary>
        /// Creates a datablock in the project using the name/id of the calleeDb and type of the caleeSourceBlock
        /// </summary>
        private IDataBlock CreateDataBlock(ICodeBlock callerBlock, ITypeOperand recreatableAufDb, IIECPLObject calleeSourceBlock, ICoreObject calleeDb)
        {
            if (calleeSourceBlock == null)
            {
                return null;
            }
            ICoreObject destFolder = GetParentFolder(callerBlock, calleeDb);
            // Either the original number or -1, which goes together with the AutoNumber attribute
            // below.
            int newDbNumber = GetDbNumberForRecreation(callerBlock, recreatableAufDb.Number);

            var attributes = new NameObjectCollection
            {
                {"AutoNumber", true},
                {"HasNamespace", callerBlock.CoreObject.IsInsideUnit() && recreatableAufDb is ITypeOperandInternal ctrlv && ctrlv.HasNamespace}
            };
            
            var blockService = destFolder.GetCommonService<IBlockService>();
            return blockService.CreateDatablock(destFolder, recreatableAufDb.Name, newDbNumber, calleeSourceBlock.CoreObject, ProgrammingLanguage.M7_DB, attributes); 
        }

        // Finds block from hw plc including blocks from its libraries. (tr references included)
        private IIECPLObject FindBlockByName(ICodeBlock callerBlock, BlockClass calleeType, string calleeName)
        {
            // Without a controller target no lookup is possible, so the result is treated as not
            // found.
            if (calleeName == null || callerBlock.PLC.ControllerTarget == null)
            {
                return null;
            }

            // The search is scoped to the caller's unit when it has one, otherwise the unit
            // argument is null.
            IIECPLObject calleeSourceBlock = callerBlock.PLC.Lookup.FindBlockByName(callerBlock.UnitCodeElement?.Unit, calleeName, calleeType);
            return calleeSourceBlock;
        }

        private bool IsConditionalFailsafeDbRecreationProhibited(IBlock codeBlock)
        {
            IClassifier classifier = codeBlock.PLC.Services.Get<IClassifier>();
            return classifier.IsInDomain(codeBlock) == ClassifierResult.True // if F block -> consider also UpdateDB property
                && (classifier.HasDomainProperty(codeBlock, FailsafeDomainPropertyUpdateDb) != ClassifierResult.True
                    || !(bool)classifier.GetDomainPropertyValue(codeBlock, FailsafeDomainPropertyUpdateDb));
        }

        /// <summary>
        /// Returns the parent folder, which was the folder of the callee db or proxy.
        /// handling corner cases such as db in root and safety system folders.
        /// </summary>
        private ICoreObject GetParentFolder(ICodeBlock callerBlock, ICoreObject calleeDb)
        {
            ICoreObject destFolder = calleeDb.GetParent();
            // A type-reference parent folder cannot hold the new DB, so the matching folder of the
            // source PLC is used.
            if (destFolder.IsTRef)
            {
                destFolder = GetValidFolderFromTRef(callerBlock.PLC, destFolder);
            }

            // if called db is in an non-f-block (AAX=SF case), get corresponding systemfolder from f-block
            var swUnit = (ISplSwUnitCodeElement)callerBlock.UnitCodeElement;
            // When the caller has no software unit, the folder found so far is used unchanged.
            if (swUnit != null)
            {
                var destUnit = swUnit.Manager.GetContainingUnit(destFolder);
                if (!ReferenceEquals(destUnit, swUnit.Unit))
                {
                    var folderType = destFolder.GetCoreAttributes().Subtype;
                    // Only the resource system folders are redirected to the caller's unit; other
                    // folders of a foreign unit stay as they are.
                    if (folderType == "ProgramResourcesFolder" || folderType == "SafetyResourcesFolder")
                    {
                        var sfService = destFolder.GetCommonService<IIECPLSystemfolderService>();
                        destFolder = sfService.GetSystemfolder(swUnit.Unit.CoreObject, folderType);
                    }
                }
            }

            return destFolder;
        }

        /// <summary>
        /// Returns the number DB number of the given DB reference for recreation in the given code block.
        /// </summary>
        private int GetDbNumberForRecreation(ICodeBlock callerBlock, int originalNumber)
        {
            // A know-how-protected caller always keeps the original number, even if that number is
            // already taken.
            if (callerBlock.IsKnowHowProtected)
            {
                return originalNumber;
            }
            var callerBlocksWithOriginalNumber = callerBlock.PLC.Lookup.FindBlocksByAddress(BlockClass.BC_DB, originalNumber);
            // Any existing DB with this number gives -1, so the original number is never reused.
            if (callerBlocksWithOriginalNumber.Count != 0)
            {
                return -1;
            }
            return originalNumber;
        }

        /// <summary>
        /// Returns the folder corresponding to the trefs type, but is valid with the source offline project. If not found, check if there is always a program block
        /// folder then returns it, otherwise the root folder is returned.
        /// </summary>
        internal ICoreObject GetValidFolderFromTRef(VELVOTROInfo plc, ICoreObject parentFolder)
        {
            var languageService = plc.Services.Get<IIECPLSystemfolderService>();

            var folderInSourcePlc = languageService.GetSystemfolder(plc.ControllerTarget, parentFolder.GetCoreAttributes().Subtype);
            if (folderInSourcePlc == null)
            {
                var containingPlcParent = plc.ControllerTarget;
                var containingUnitInSourcePlc = ((ISplSwUnitManager)plc.UnitManager)?.GetContainingUnit(parentFolder);
                if (containingUnitInSourcePlc != null)
                {
                    containingPlcParent = containingUnitInSourcePlc.CoreObject;
                }
                // When the source PLC has no folder of that subtype, the program blocks folder of
                // the containing unit is used, or that of the controller when there is no unit.
                folderInSourcePlc = languageService.GetSystemfolder(containingPlcParent, "ProgramBlocksFolder");
            }

            return folderInSourcePlc;
        }

        /// <summary>
        /// Recursively searches for identifiers of the given type with the given access kind returns true if one matches.
        /// </summary>
        private static bool HasXRefLocationWithAccessKind(IIdent ident, CrossRefAccessKind accessKind)
        {
            bool foundAccess = false;
            // A null ident counts as having no such access.
            if (ident != null)
            {
                foreach (var xref in ident.Locations)
                {
                    if (xref.AccessKind == accessKind)
                    {
                        foundAccess = true;
                        break;
                    }
                }
            }

            return foundAccess;
        }
    }
}
