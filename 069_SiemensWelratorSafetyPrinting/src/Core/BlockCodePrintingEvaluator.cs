/*
 * Decides whether a block is printed by checking three conditions in order. First, the library
 * know-how reports the block's failsafe type, which must be Database, Postprocessing, Function or
 * Hmi. Second, the failsafe object factory must succeed in creating a common block view of the
 * block. Third, the language read from that view must not be Lib or Fd. Only a block that passes
 * all three is relevant. Both lists are fixed in the constructor and never change afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Printing.Core
{
    internal class BlockCodePrintingEvaluator : IPrintingEvaluator
    {
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// A null libraryKnowHow is rejected with ArgumentNullException before any field is set.
        /// </summary>
        public BlockCodePrintingEvaluator(ILibraryKnowHow libraryKnowHow, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (libraryKnowHow == null)
            {
                throw new System.ArgumentNullException(nameof(libraryKnowHow));
            }

            m_LibraryKnowHow = libraryKnowHow;
            m_AllowedFailsafeBlockTypes = new List<FailsafeBlockType>()
            {
                FailsafeBlockType.Database, FailsafeBlockType.Postprocessing, FailsafeBlockType.Function, FailsafeBlockType.Hmi
            };
            m_NotPrintedProgrammingLanguages = new List<ProgrammingLanguage>()
            {
                ProgrammingLanguage.Lib, ProgrammingLanguage.Fd
            };
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        public bool IsRelevantToPrint(ICoreObject printedBlock)
        {
            ProgrammingLanguage programmingLanguage;
            // The conditions short-circuit from left to right, so the factory is asked to create
            // the block view only for blocks of an allowed type. A failed creation counts as not
            // relevant. For example, a Function block whose language is Lib passes the first two
            // checks and fails the third, so the result is false.
            if (IsBlockTypeInAlowedFailsafeBlockTypes(printedBlock) &&
                TryGetProgrammingLanguageOfPrintedBlock(printedBlock, out programmingLanguage) &&
                !IsBlockProgrammingLanguageInNotPrintedProgrammingLanguages(programmingLanguage))
            {
                return true;
            }

            return false;
        }

        private FailsafeBlockType BlockFailsafeBlockType(ICoreObject printedBlock)
        {
            return m_LibraryKnowHow.GetS7FBlkType(printedBlock);
        }

        private bool IsBlockTypeInAlowedFailsafeBlockTypes(ICoreObject printedBlock)
        {
            return m_AllowedFailsafeBlockTypes.Contains(BlockFailsafeBlockType(printedBlock));
        }

        private bool TryGetProgrammingLanguageOfPrintedBlock(ICoreObject printedBlock, out ProgrammingLanguage programmingLanguage)
        {
            // Unknown is assigned first so that the out value is defined even on the failure path.
            programmingLanguage = ProgrammingLanguage.Unknown;
            ICommonBlockBase commonBlockBase;
            if (!FailsafeObjectFactory.TryCreate(printedBlock, out commonBlockBase))
            {
                return false;
            }
            programmingLanguage = commonBlockBase.Language;
            return true;
        }

        private bool IsBlockProgrammingLanguageInNotPrintedProgrammingLanguages(ProgrammingLanguage programmingLanguage)
        {
            return m_NotPrintedProgrammingLanguages.Contains(programmingLanguage);
        }

        private readonly ILibraryKnowHow m_LibraryKnowHow;
        private readonly IEnumerable<FailsafeBlockType> m_AllowedFailsafeBlockTypes;
        private readonly IEnumerable<ProgrammingLanguage> m_NotPrintedProgrammingLanguages;
    }
}
