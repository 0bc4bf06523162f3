/*
 * Wraps one runtime group communication object. It reports the number of its communication DB,
 * links it to a DB found by number on the CPU, and can set up a shadow DB for it. FAlgInfo reads
 * RuntimegroupCommDbNumber when writing, and when reading it calls Create and then
 * AddLinkForRtgCommIdbViaNumber. CreateFailsafeBlkObj registers the communication DB with a
 * runtime group and reuses or builds a DB named F_DB<n>_S, whose static section holds three copies
 * of the original's static members.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Master;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Helper;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Filesystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    // F-Compiler specific class
    internal class FailsafeRuntimegroupCommunication
    {
        private IFRuntimegroupCommunication m_RuntimegroupCommunication;
        /// <summary>
        /// Shadow DB, set only by CreateFailsafeBlkObj and null until then.
        /// </summary>
        private IFDataBlock m_SchattenDb;

        private IClassicCompileFactory CompileFactory { get; }

        /// <summary>
        /// Leaves the wrapped communication null until Create. RuntimegroupCommDbNumber,
        /// AddLinkForRtgCommIdbViaNumber and CreateFailsafeBlkObj check for null before using it.
        /// </summary>
        internal FailsafeRuntimegroupCommunication(
            IClassicCompileFactory compileFactory)
        {
            CompileFactory = compileFactory;
        }

        public FailsafeRuntimegroupCommunication(IFRuntimegroupCommunication runtimegroupCommunication, IClassicCompileFactory compileFactory):
            this(compileFactory)
        {
            m_RuntimegroupCommunication = runtimegroupCommunication;
        }

        /// <summary>
        /// Returns 0 when there is no communication object or it has no communication block;
        /// otherwise returns the number of that block's data block.
        /// </summary>
        internal Int32 RuntimegroupCommDbNumber
        {
            get
            {
                if (m_RuntimegroupCommunication != null && m_RuntimegroupCommunication.HasCommunicationBlock)
                {
                    return m_RuntimegroupCommunication.CommunicationBlock.DataBlock.BlockNumber;
                }
                return 0;
            }
        }

        internal IFDataBlock SchattenDb
        {
            get { return m_SchattenDb; }
        }

        /// <summary>
        /// With a null context nothing is created and the object stays unbound. Otherwise
        /// runtimegroup is dereferenced, so it must not be null.
        /// </summary>
        internal void Create(ICoreContext context, IFRuntimegroup runtimegroup)
        {
            if (context != null)
            {
                m_RuntimegroupCommunication = CompileFactory.FailsafeObjectFactory.Create<IFRuntimegroupCommunication>(
                    Safety.Model.RuntimegroupCommunicationInfo.CreateInstance(context, runtimegroup.ExtractEncapsulatedCoreObject()));
            }
        }

        /// <summary>
        /// Copies each child's name, operand type (as text) and default value into shadowItem. It
        /// recurses into children that have children of their own, so nested structs are copied to
        /// any depth.
        /// </summary>
        private void CopyBlockVars(IMemberContainer stdItem, IMemberContainer shadowItem)
        {
            if (stdItem.Children != null)
            {
                foreach (var childItem in stdItem.Children)
                {
                    var childItemShadow = F_Param.AddInterfaceItem(shadowItem, childItem.Name, childItem.TypeData.OperandType.ToString(), null, childItem.GetValue(ValueSource.Default), false);

                    if (childItem.Children != null && childItem.Children.Count > 0)
                    {
                        CopyBlockVars(childItem, childItemShadow);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the communication exists and is valid. A number that reads back as 0
        /// sets a null communication block.
        /// </summary>
        public void AddLinkForRtgCommIdbViaNumber(int dbNumber)
        {
            if (m_RuntimegroupCommunication != null && m_RuntimegroupCommunication.IsValid)
            {
                var sharedDataBlock = GetRuntimegroupCommunicationBlock(dbNumber);
                m_RuntimegroupCommunication.SetCommunicationBlock(sharedDataBlock);
            }
        }

        private IFSharedDataBlock GetRuntimegroupCommunicationBlock(int dbNumber)
        {
            // The number is stored first, and the check reads it back from the communication
            // object. If it reads 0, no lookup is made and null is returned. If the found block is
            // not an IFSharedDataBlock, the cast throws.
            m_RuntimegroupCommunication.CommunicationDbNumber = dbNumber;

            if (m_RuntimegroupCommunication.CommunicationDbNumber != 0)
            {
                return (IFSharedDataBlock)CompileFactory.BlockFinder.FindBlockByAdress(m_RuntimegroupCommunication.FCpu,
                    Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, dbNumber).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Does nothing when either member view is missing or the source static section is empty.
        /// Both views stay in bulk mode until the using blocks end and are released in reverse
        /// order.
        /// </summary>
        private void CopyBlockInterface(IFDataBlock stdBlk, IFDataBlock shadowBlk)
        {
            var stdMemberView = CompileFactory.CreateClassicBlockHelper().GetMemberView(stdBlk);
            var shadowMemberView = CompileFactory.CreateClassicBlockHelper().GetMemberView(shadowBlk);

            if (stdMemberView != null && shadowMemberView != null)
            {
                using (stdMemberView.UseBulkMode())
                using (shadowMemberView.UseBulkMode())
                {
                    var stdSection = CompileFactory.CreateClassicBlockHelper().GetSectionContainer(stdMemberView, Section.Static);
                    var shadowSection = CompileFactory.CreateClassicBlockHelper().GetSectionContainer(shadowMemberView, Section.Static);

                    if (stdSection != null && shadowSection != null
                       && stdSection.Children.Any())
                    {
                        // add copy structure copy 1:3
                        var copy1Struc = F_Param.AddInterfaceItem(shadowSection, "Copy1", Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TypeStruct.ToString(), null, null, false);
                        CopyBlockVars(stdSection, copy1Struc);

                        var copy2Struc = F_Param.AddInterfaceItem(shadowSection, "Copy2", Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TypeStruct.ToString(), null, null, false);
                        CopyBlockVars(stdSection, copy2Struc);

                        var copy3Struc = F_Param.AddInterfaceItem(shadowSection, "Copy3", Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TypeStruct.ToString(), null, null, false);
                        CopyBlockVars(stdSection, copy3Struc);
                    }
                }
            }
        }

        /// <summary>
        /// Needs a communication object and a runtime group with a program. The communication DB
        /// must also exist in that program, or nothing is registered.
        /// </summary>
        internal void CreateFailsafeBlkObj(FailsafeRuntimegroup alg)
        {
            if (m_RuntimegroupCommunication != null && alg != null && alg.Program != null)
            {
                var program = alg.Program;
                var programIntern = (IFailsafeInternProgram)(alg.Program);
                var folder = programIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
                var dataBlock = program.GetBlock(Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, RuntimegroupCommDbNumber) as IFDataBlock;
                if (dataBlock != null)
                {
                    alg.AddUserDB((uint)RuntimegroupCommDbNumber);
                    alg.AddUsedBlock(dataBlock);

                    // For example, communication DB 120 gives "F_DB120_S". An existing valid block
                    // with that name is reused; otherwise a new one is made.
                    String sDbName = "F_DB" + RuntimegroupCommDbNumber.ToString() + "_S";
                    m_SchattenDb = program.GetBlock(Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, sDbName) as IFDataBlock;
                    if (m_SchattenDb == null || !m_SchattenDb.IsValid)
                    {
                        // A returned number of 0 skips creation, leaving the shadow unset.
                        int nBlkNr = programIntern.GetFreeBlockNr(Lang.Types.DOLExternal.TypeSystem.BlockClass.DB);
                        if (nBlkNr != 0)
                        {
                            var author = "Safety11";
                            // The runtime group ID is appended as four hex digits; for example, ID
                            // 26 gives "FRTG001A".
                            var version = String.Format("{0}{1:X4}", "FRTG", alg.AlgInfo.RuntimegroupID);
                            var header = "FCDX";

                            var DbCreationInformation = new
                                Welrator.Safety.Common.BlockGeneration.DbCreationInformation(folder ,sDbName, nBlkNr, null, header, author, version);

                            m_SchattenDb = programIntern.FailsafeBlockManager.CreateSharedDB(DbCreationInformation);
                            // The interface is copied before compiling so the compiled block
                            // contains the three copies. The protection bit is set last, on the
                            // compiled block.
                            CopyBlockInterface(dataBlock, m_SchattenDb);
                            CompileFactory.CreateClassicBlockHelper().CompileBlock(m_SchattenDb, alg.ProgramIntern.MakeArtifactsResetter);
                            CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(m_SchattenDb, CompileFactory.CreateClassicBlockHelper().GetFaisafeProtectionBit(true));
                        }
                    }
                    // Only a null check is made here, so whatever shadow is present, reused or
                    // new, is registered both as a used block and as a user DB.
                    if (m_SchattenDb != null)
                    {
                        alg.AddUsedBlock(m_SchattenDb);
                        alg.AddUserDB(m_SchattenDb);
                    }
                }
            }
        }
    }
}
