/*
 * Rebuilds data blocks that the code block still reads but that no longer exist in the project.
 * GetListOfRecreatableAufDbs scans the code block's identifiers for such references, and
 * RecreateReferencedDB picks a source for each one according to its type class. CreateDataBlock
 * then has the block service create the new data block in a suitable folder, with either the old
 * number or -1. Sources come from the PLC library by version GUID or address, or from the project
 * by name. Results come back as the created blocks plus errors for sources that must not be used.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;
using System.Collections.Generic;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class RecreateReferencedButDeletedUserDB
    {
        /// <summary>
        /// The block whose identifiers are scanned. It also supplies the PLC, the unit and the
        /// ident manager used by every lookup.
        /// </summary>
        private readonly ICodeBlock m_CodeBlock;
        /// <summary>
        /// Domain property that must be present and true on a failsafe FB before a DB is recreated
        /// from it.
        /// </summary>
        private const string FailsafeDomainPropertyUpdateDB = "UpdateDB";

        public RecreateReferencedButDeletedUserDB(ICodeBlock codeBlock)
        {
            if (codeBlock == null) { throw new ArgumentNullException("codeBlock"); }

            m_CodeBlock = codeBlock;
        }

        private VELVOTROInfo PLC
        {
            get { return ((ITargetInfoProvider)m_CodeBlock).PLC; }
        }

        /// <summary>
        /// Both lists may be empty. A reference without a usable source is dropped silently. One
        /// whose source has MakeResponsibility RSE is reported as
        /// ERR_RECREATE_DB_FROM_INACCESSIBLE_SOURCE and not recreated.
        /// </summary>
        public (List<IDataBlock>, List<BlockLogicError>) RecreateReferencedDB()
        {
            var recreatedDataBlocks = new List<IDataBlock>();
            var blockErrors = new List<BlockLogicError>();

            var aufDBs = this.GetListOfRecreatableAufDbs();

            foreach (var aufDB in aufDBs)
            {
                IIECPLObject sourceFb;

                // DB and XDB resolve to an FB or SFB, and UDT resolves to a UDT block by type
                // name. Any type class not listed falls through to the library lookup that yields
                // a system data type.
                switch (aufDB.Type.TypeClass)
                {
                    case TypeClass.TypeClassDB:
                    case TypeClass.TypeClassXDB:
                        sourceFb = this.GetSourceFbOfDb(aufDB);
                        break;
                    case TypeClass.TypeClassUDT:
                        sourceFb = this.GetSourceFbOfUdt(aufDB);
                        break;
                    case TypeClass.TypeClassArrayDB:
                        sourceFb = GetSourceFbOfArrayDb(aufDB);
                        break;
                    default:
                        sourceFb = this.GetSourceFbOfSdt(aufDB);
                        break;
                }

                if (sourceFb != null && sourceFb.BuildInfo.MakeResponsibility == "RSE")
                {
                    blockErrors.Add(BlockLogicError.ERR_RECREATE_DB_FROM_INACCESSIBLE_SOURCE);
                }
                else if (sourceFb != null)
                {
                    var dataBlock = CreateDataBlock(aufDB, sourceFb, aufDB.GetBlock());
                    // A null result from the block factory is not reported as an error.
                    if (dataBlock != null)
                    {
                        recreatedDataBlocks.Add(dataBlock);
                    }
                }
            }

            return (recreatedDataBlocks, blockErrors);
        }

        public IEnumerable<IAufDBBlock> GetListOfRecreatableAufDbs()
        {
            var aufDBs = new List<IAufDBBlock>();

            var identManager = (IIdentManager)m_CodeBlock.IdentManager;
            // The enumeration runs inside the registration scope. The candidates are copied into a
            // list so callers can use them after the scope is disposed.
            using (identManager.Register(IdentManagerRegisterMode.Normal))
            {
                foreach (var aufDB in identManager.EnumerateIdents<IAufDBBlock>())
                {
                    var aufDBBlock = aufDB.GetBlock();
                    if (aufDBBlock != null && aufDBBlock.IsTRef && aufDB.Type.Name != null
                        && IdentInfo.HasXRefLocationWithAccessKind(aufDB, CrossRefAccessKind.Read)
                                                                )
                    {// AcessType can also be read and write
                        // Only references whose DB cannot be found by name are kept. When the PLC
                        // has no controller target, FindBlockByName returns null, so every
                        // candidate that passes the filter is kept.
                        var block = this.FindBlockByName(BlockClass.DBBlock, aufDB.Name);
                        if (block == null)
                            aufDBs.Add(aufDB);
                    }
                }
            }
            return aufDBs;
        }

        private IIECPLObject GetSourceFbOfUdt(ITypeOperand operand)
        {
            return this.FindBlockByName(BlockClass.UDTBlock, operand.Type.Name);
        }

        private static IIECPLObject GetSourceFbOfArrayDb(IIdent operand)
        {
            return null;
        }

        private IIECPLObject GetSourceFbOfSdt(ITypeOperand operand)
        {
            PlcLibElementVersionId pgElementId = new PlcLibElementVersionId(operand.VersionGUID);
            LookupOption option = LookupOption.CacheOnlyMasterCopy2338 | LookupOption.Retrieve;
            // The library element is copied into the PLC. A missing element, or a part that is not
            // an ISystemDataType, gives null.
            var libVersion = PLC.PlcLibrary.CopyToPlc(pgElementId, option);
            return libVersion?.ConcretePart as ISystemDataType;
        }

        private IIECPLObject GetSourceFbOfDb(ITypeOperand operand)
        {
            ICodeBlock FBObject = null;

            if (operand.VersionGUID != Guid.Empty)
            {
                PlcLibElementVersionId pgElementId = new PlcLibElementVersionId(operand.VersionGUID);
                LookupOption option = LookupOption.CacheOnlyMasterCopy2338 | LookupOption.Retrieve;
                FBObject = PLC.PlcLibrary.CopyToPlc(pgElementId, option)?.ConcretePart as ICodeBlock;

                if (FBObject == null && operand.Type.TypeClass == TypeClass.TypeClassXDB)
                {
                    // Only the low 16 bits of Rid are used as the SFB number; a Rid of 0x00030042
                    // gives 0x42, which is 66.
                    uint btn = operand.Type.Rid;
                    int objNo = (int)(btn & 0xffff);

                    var criteria = new LookupByAddress(BlockClass.SFBBlock, objNo);
                    FBObject = PLC.PlcLibrary.CopyToPlc(criteria, option)?.ConcretePart as ICodeBlock;
                }
            }
            // Also reached when the GUID was empty or the library lookup failed. In that case the
            // project FB named after the type is used.
            if (FBObject == null && operand.Type.TypeClass != TypeClass.TypeClassXDB)
            {//XDB's are bound directly to VersionGUID, if the GUID is not valid, there is also no FBBlock. 
                FBObject = this.FindBlockByName(BlockClass.FBBlock, operand.Type.Name) as ICodeBlock;

                if (FBObject == null)
                    return null;
            }
            // Even a found FB is rejected here when it is failsafe and not marked for DB update.
            if (IsConditionalFailsafeDbRecreationProhibited(FBObject))
            {
                return null;
            }
            return FBObject;
        }


        /// <summary>
        /// Blocks outside the failsafe domain are never prohibited. Inside it, recreation is
        /// allowed only when UpdateDB exists and its value is true, so a missing property also
        /// prohibits it.
        /// </summary>
        private bool IsConditionalFailsafeDbRecreationProhibited(IBlock iecplObj)
        {
            var classifier = PLC.Services.Get<IClassifier>();
            if (classifier.IsInDomain(iecplObj) == ClassifierResult.Yes)
            {// check domain property update DB
                return classifier.HasDomainProperty(iecplObj, FailsafeDomainPropertyUpdateDB) != ClassifierResult.Yes || !(bool)classifier.GetDomainPropertyValue(iecplObj, FailsafeDomainPropertyUpdateDB);
            }
            return false;
        }

        private IIECPLObject FindBlockByName(BlockClass blockType, string blockName)
        {
            // A null name, or a PLC without a controller target, returns null without a lookup.
            // Otherwise the search is scoped to the code block's unit, which may be null.
            if (blockName == null || PLC.ControllerTarget == null) { return null; }
            return PLC.Lookup.FindBlockByName(m_CodeBlock.UnitCodeElement?.Unit, blockName, blockType);
        }

        private IDataBlock CreateDataBlock(ITypeOperand operand, IIECPLObject block, ICoreObject dbBlock)
        {
            if (block == null) { return null; }

            var projectFolder = this.GetParentFolder(dbBlock);
            var dbNumber = GetDBNumberForRecreation(operand.Number);
            
            var args = new NameObjectCollection()
            {
                { "AutoNumber", true },
                // since it is a single block compilation we need to recreate a datablock with a sourcenamespace in
                // the same way as it is done when creating a new "source file" datablock
                { "HasNamespace", m_CodeBlock.CoreObject.IsInsideUnit() && operand is ITypeOperandInternal && ((ITypeOperandInternal)operand).HasNamespace }
            };


            var blockService = projectFolder.GetCommonService<IBlockService>();
            // The new DB takes the operand's name and is typed from the source block's core
            // object. It is created as ProgrammingLanguage.DB in the chosen folder.
            return ((IBlockFactoryLegacy)blockService).CreateDatablock(projectFolder, operand.Name, dbNumber, block.CoreObject, ProgrammingLanguage.DB, args);
        }

        private ICoreObject GetParentFolder(ICoreObject dbBlock)
        {
            // The DB's own parent folder is the starting point. A TRef folder is first swapped for
            // a real system folder, and then a safety unit may replace it with its own folder of
            // the same subtype.
            var parentFolder = dbBlock.GetParent();
            if (parentFolder.IsTRef)
            {
                parentFolder = this.GetValidFolderFromTRef(parentFolder);
            }

            if (m_CodeBlock.UnitCodeElement is ISplSwUnitCodeElement swFbCodeElement
            && swFbCodeElement.Manager.GetContainingUnit(parentFolder) != swFbCodeElement.Unit)
            {
                // in case of sb or tf used in a safety unit the systemfolders might point into the S7-Program
                // then we need to take the systemfolder from the enclosing unit
                var coreAttributes = parentFolder.GetCoreAttributes();
                if (coreAttributes.Subtype == "ProgramResourcesFolder" || coreAttributes.Subtype == "SafetyResourcesFolder")
                {
                    var iecplSysFolderSvc = parentFolder.GetCommonService<IIECPLSystemfolderService>();
                    parentFolder = iecplSysFolderSvc.GetSystemfolder(swFbCodeElement.Unit.CoreObject, coreAttributes.Subtype);
                }
            }

            return parentFolder;
        }
        /// <summary>
        /// Looks for a system folder of the same subtype under the controller target. If none
        /// exists, it uses the program blocks folder of the unit that contains the TRef folder, or
        /// of the controller target when there is no such unit.
        /// </summary>
        internal ICoreObject GetValidFolderFromTRef(ICoreObject parentFolder)
        {
            var systemFolderService = PLC.Services.Get<IIECPLSystemfolderService>();
            var coreObject = systemFolderService.GetSystemfolder(PLC.ControllerTarget, parentFolder.GetCoreAttributes().Subtype);
            if (coreObject == null)
            {
                var s7ProgramCoreObject = PLC.ControllerTarget;
                if (PLC.UnitManager is ISplSwUnitManager unitManager)
                {
                    var containingUnit = unitManager.GetContainingUnit(parentFolder);
                    if (containingUnit != null)
                    {
                        s7ProgramCoreObject = containingUnit.CoreObject;
                    }
                }
                coreObject = systemFolderService.GetSystemfolder(s7ProgramCoreObject, "ProgramBlocksFolder");
            }
            return coreObject;
        }

        private int GetDBNumberForRecreation(int originNumber)
        {
            // A know-how protected code block always keeps the original number, even if another DB
            // already holds it.
            if (m_CodeBlock.IsKnowHowProtected) { return originNumber; }
            var aufDBs = PLC.Lookup.FindBlocksByAddress(BlockClass.DBBlock, originNumber);
            if (aufDBs.Count == 0)
            {
                return originNumber;
            }
            // Any DB already at the original number makes this -1. For example, if number 5 is
            // taken, the factory gets -1 together with AutoNumber true.
            return -1;
        }

    }
}
