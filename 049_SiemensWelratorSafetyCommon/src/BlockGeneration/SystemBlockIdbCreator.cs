/*
 * Creates an IDB with IdbCreator's naming, folder and number, but with the Frame role, and hides
 * the resulting block from the user.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class SystemBlockIdbCreator : IdbCreator
  {
    public SystemBlockIdbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
    {
    }

    protected override FBlockIdentity BlockIdentity
    {
      get
      {
        // The Frame role makes the base GetFomObject wrap the block as an IFFrameBlock.
        return new FBlockIdentity(BlockMainRole.Frame, BlockOrigin.FCompiler, BlockGroup.NoGroup, BlockName.GenericId);
      }
    }

    protected override IFBlock GetFomObject()
    {
      IFBlock idb = base.GetFomObject();
      // This is set on the wrapper after creation, so every IDB made by this class is hidden.
      idb.HiddenFromUser = true;
      return idb;
    }
  }
}
