/*
 * Creates a plain IDB with a name given by the caller; the block is hidden from the user and
 * always placed in the safety resources folder.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class SystemPlainIdbCreator : PlainIdbCreator
  {
    /// <summary>
    /// Uses the protected base constructor, so no folder or number is given and the number comes
    /// from the free user DB search.
    /// </summary>
    public SystemPlainIdbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu, string idbName)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu, idbName)
    {
    }

    protected override void InitializeCreationInformationCore()
    {
      base.InitializeCreationInformationCore();
      CreationInformation.Folder = FCpu.ProgamBlockFolder.SafetyResourcesFolder;
    }

    protected override IFBlock GetFomObject()
    {
      IFBlock idb = base.GetFomObject();
      // The base identity is Plain, so this hides an IFPlainBlock wrapper.
      idb.HiddenFromUser = true;
      return idb;
    }
  }
}
