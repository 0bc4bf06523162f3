/*
 * Creates a shared data block that is bound to no function block, reusing everything from
 * ClassicIdbCreator except the block service call.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal class ClassicSharedDbCreator : ClassicIdbCreator
    {
        public ClassicSharedDbCreator(IFailsafeObjectFactory failsafeObjectFactory
            , IBlocksFinder blocksFinder
            , ICompileFeedbackProvider compileFeedbackProvider
            , IBlockService blockService , IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu, DbCreationInformation info)
            : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService,classificationHeaderDecorator,fCpu, info)
        {
        }

        /// <summary>
        /// Passes null for the instance function block. CreationInformation.FunctionBlock is still
        /// copied by the inherited initialization but is ignored here.
        /// </summary>
        protected override void CreateBlock()
        {
            CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(),
                CreationInformation.BlockName, CreationInformation.BlockNumber, null, CreationInformation.ProgrammingLanguage, CreationInformation.InitValues);
        }
    }
}
