/*
 * Creates an IDB like IdbCreator does, but with a name given by the caller, no header, family or
 * author, and placement in the safety resources folder.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class RtgSysinfoCreator : IdbCreator
  {
    public RtgSysinfoCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu, string rtgSysInfoName)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
    {
      // An empty name is rejected as well, also with ArgumentNullException.
      if (string.IsNullOrEmpty(rtgSysInfoName))
      {
        throw new ArgumentNullException("rtgSysInfoName");
      }

      m_SysInfoName = rtgSysInfoName;
    }

    protected override string HeaderName
    {
      get
      {
        return string.Empty;
      }
    }

    protected override string Family
    {
      get
      {
        return string.Empty;
      }
    }

    protected override string Author
    {
      get
      {
        return string.Empty;
      }
    }

    protected override FBlockIdentity BlockIdentity
    {
      get
      {
        // Only a block name is given here, and IdbCreator.GetFomObject picks the wrapper from this
        // identity's role, throwing if that role is none of coded, frame or plain.
        return new FBlockIdentity(BlockName.Inputs);
      }
    }

    protected override void InitializeCreationInformationCore()
    {
      // The base call still sets the function block, block type, system block number and flags;
      // only the name and folder are replaced below.
      base.InitializeCreationInformationCore();
      CreationInformation.BlockName = FindUniqueBlockName(BlockNameTemplate.GetObject(m_SysInfoName, "{0}", string.Empty, 1));
      CreationInformation.Folder = FCpu.ProgamBlockFolder.SafetyResourcesFolder;
    }

    private readonly string m_SysInfoName;
  }
}
