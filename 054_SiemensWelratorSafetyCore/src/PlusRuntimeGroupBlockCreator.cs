/*
 * Creates the failsafe blocks a runtime group needs: the main safety code block and its instance
 * data block, a system-info instance block, and the organisation block that calls the program. The
 * two default methods first search the CPU's failsafe program for a block with the requested
 * number and type. They build a new one, named by the default block name service, only when none
 * exists. Every block is built by the block generation service from a creation-information object,
 * and the two private helpers fill its name-keyed initial values. Know-how protection is applied
 * only on request, after a main safety block has been created.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Backup.Tia21.CodeGeneration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Safety.Core
{
    class PlusRuntimeGroupBlockCreator : IPlusRuntimeGroupBlockCreator
    {
        private readonly IBlockGenerationService m_BlockGenerationService;
        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
        private readonly IDefaultBlocknameService m_DefaultBlocknameService;

        public PlusRuntimeGroupBlockCreator(IBlockGenerationService blockGenerationService,
                                                 IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                                 IDefaultBlocknameService defaultBlocknameService)
        {
            // Only the block generation service is checked, since every creation path uses it. The
            // know-how service is first used in CreateMainSafetyCodeBlock when knowHow is true,
            // and the default-name service only inside the two default methods.
            if (blockGenerationService == null)
                throw new ArgumentNullException("blockGenerationService");

            m_BlockGenerationService = blockGenerationService;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
            m_DefaultBlocknameService = defaultBlocknameService;
        }

        #region IRuntimeGroupBlockCreator Members

        public IFCodeBlock CreateDefaultSafetyMain(IFCpu cpu, int mainSafetyBlockNumber, BlockClass blockType)
        {
            // A match needs both the number and the type, so a block with the same number but
            // another type does not count and a new one is created. OfType skips F-blocks that are
            // not code blocks.
            IFCodeBlock defaultMainSafety = cpu.FailsafeProgram.GetAllFBlocks().OfType<IFCodeBlock>()
                                               .FirstOrDefault(x => x.BlockNumber == mainSafetyBlockNumber
                                                                 && x.BlockType == blockType);
            if (defaultMainSafety == null)
            {
                // On this path the new block gets the default name, no header name, family or
                // author, and is never know-how protected.
                defaultMainSafety = CreateMainSafetyCodeBlock(cpu.ProgamBlockFolder, blockType,
                                                              mainSafetyBlockNumber,
                                                              m_DefaultBlocknameService.GetDefaultMainSafetyName(cpu, blockType)
                                                                                       .ToString(),null,null,null,false);
            }

            return defaultMainSafety;
        }

        public IFInstanceDataBlock CreateDefaultSafetyMainIDB(IFCpu cpu, int mainSafetyIDBBlockNumber,
                                                              IFCodeBlock mainSafety)
        {
            IFInstanceDataBlock defaultMainSafetyIdb =
                cpu.FailsafeProgram.GetAllFBlocks().OfType<IFInstanceDataBlock>()
                   .FirstOrDefault(x => x.BlockNumber == mainSafetyIDBBlockNumber
                                     && x.BlockType == BlockClass.InstanceDataBlock);
            if (defaultMainSafetyIdb == null)
            {
                // The cast to IFFunctionBlock throws InvalidCastException if mainSafety is another
                // kind of code block. Because it sits inside this branch, that happens only when
                // no existing instance data block was found.
                defaultMainSafetyIdb = CreateIDB(cpu.ProgamBlockFolder, (IFFunctionBlock)mainSafety, mainSafetyIDBBlockNumber,
                                                 m_DefaultBlocknameService.GetDefaultMainSafetyIdbName(cpu)
                                                                          .ToString(),null,null,null);
            }
            return defaultMainSafetyIdb;
        }


        #endregion

        /// <summary>
        /// Despite the interrupt names, the parameters are just the block's type, number and name.
        /// The programming language is always SafetyFB, whatever type is passed.
        /// </summary>
        public IFCodeBlock CreateMainSafetyCodeBlock(IProgramFolder progamBlockFolder, BlockClass interruptType,
                                                     Int32 interruptNumber, string interruptName, string headerName, string familyName, string author, bool knowHow)
        {
            // Title and comment stay null, so the collection holds only the non-null header fields
            // plus TypePostfix. The argument order author, headerName, familyName maps to
            // HeaderAuthor, HeaderName and HeaderFamily.
            NameObjectCollection initValues = CreateBlockInitValues(null, null, author,headerName,familyName);

            var bci = new BlockCreationInformation
                {
                    Folder = progamBlockFolder,
                    BlockName = interruptName,
                    BlockType = interruptType,
                    BlockNumber = interruptNumber,
                    ProgrammingLanguage = ProgrammingLanguage.SafetyFB,
                    InitValues = initValues
                };

            var block = m_BlockGenerationService.CreateCodeBlock(bci);

            // Protection is set on the block after it has been generated, so with knowHow false
            // the know-how service is never touched.
            if (knowHow)
            {
                m_FailsafeKnowHowProtection.SetKnowHowProtection(block);
            }

            return (IFCodeBlock)block;
        }

        public IFInstanceDataBlock CreateIDB(IProgramFolder progamBlockFolder, IFFunctionBlock fFunctionBlock,
                                             Int32 instanceNumber, String instanceDbName,string headerName, string familyName, string author)
        {
            // Each argument is copied field by field without checks, so null header, family or
            // author values reach the service unchanged.
            var dbCreationInformation = new DbCreationInformation();
            dbCreationInformation.Author = author;
            dbCreationInformation.BlockName = instanceDbName;
            dbCreationInformation.BlockNumber = instanceNumber;
            dbCreationInformation.CodeBlock = fFunctionBlock;
            dbCreationInformation.HeaderName = headerName;
            dbCreationInformation.FamilyName = familyName;
            dbCreationInformation.Folder = progamBlockFolder;

            return m_BlockGenerationService.CreateIdb(dbCreationInformation);
        }

        public IFInstanceDataBlock CreateRtgSysinfo(IFFunctionBlock fFunctionBlock, String name)
        {
            return m_BlockGenerationService.CreateRtgSysinfo(fFunctionBlock, name);
        }

        public IFOrganisationBlock CreateFob(IFCpu cpu, BlockClass blockType, string instanceName,
                                             int blockNumber, ProgrammingLanguage programmingLanguage, string blockName,
                                             int cycletime)
        {
            // The block name goes into the init values under Name, while instanceName travels
            // separately in the creation information.
            NameObjectCollection initValues = CreateBlockInitValues(blockName, cycletime);

            FobCreationInformation bci = new FobCreationInformation
            {
                Folder = cpu.ProgamBlockFolder,
                InstanceName = instanceName,
                BlockType = blockType,
                BlockNumber = blockNumber,
                ProgrammingLanguage = programmingLanguage,
                InitValues = initValues
            };

            return m_BlockGenerationService.CreateFob(bci);
        }

        /// <summary>
        /// Builds the organisation block's init values: Name only when it is non-null, and
        /// CyclicTime always, as a string.
        /// </summary>
        private NameObjectCollection CreateBlockInitValues(String name,int cyclicTime)
        {
            NameObjectCollection blockInit = new NameObjectCollection();
            if (name != null)
            {
                blockInit.Add("Name", name);
            }
            // For example, 0 becomes "100" and 250 stays "250". Only exactly zero is replaced, so
            // negative values pass through unchanged.
            if (cyclicTime == 0)
            {
                // A cyclic time of 0 is out of the valid range, so a default value is used.
                cyclicTime = 100;
            }
            blockInit.Add("CyclicTime", cyclicTime.ToString());
            return blockInit;
        }

        /// <summary>
        /// Adds each key only when its argument is non-null, so with every argument null the
        /// collection holds just TypePostfix.
        /// </summary>
        private NameObjectCollection CreateBlockInitValues( String title, String comment, String author,
                                                           String name, String family)
        {
            NameObjectCollection blockInit = new NameObjectCollection();
            if (title != null)
            {
                blockInit.Add("Title", title);
            }
            if (comment != null)
            {
                blockInit.Add("Comment", comment);
            }
            if (author != null)
            {
                blockInit.Add("HeaderAuthor", author);
            }
            if (name != null)
            {
                blockInit.Add("HeaderName", name);
            }
            if (family != null)
            {
                blockInit.Add("HeaderFamily", family);
            }
            // TypePostfix is added unconditionally, so every main safety block created through
            // CreateMainSafetyCodeBlock is marked Safety.
            blockInit.Add("TypePostfix", "Safety");
            return blockInit;
        }
    }
}
