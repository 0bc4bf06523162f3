/*
 * Creates a hidden F-function in the CPU through the external block service rather than through
 * BlockCreatorBase. Create builds the initialization values, lets the classification header
 * decorator add the identity to them, creates the function under a numbered unique name, and then
 * applies the visibility, tag and shared code settings.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  /// <summary>
  /// Creates a hidden function in BRIVOBEX for the F-compiler under a unique numbered name, with the
  /// frame role and the block group given to the constructor.
  /// </summary>
  internal class SystemFunctionInBrivobexCreator : IBlockCreator
  {
    private readonly IBlocksFinder m_BlocksFinder;
    private readonly ISystemGeneratedBrivobexBlockSettings m_SystemGeneratedBrivobexBlockSettings;
    private readonly IBlockClassificationHeaderDecorator m_BlockClassificationHeaderDecorator;
    private readonly IExternalServices m_ExternalServices;
    private readonly string m_BlockName;
    private readonly IFCpu m_FCpu;
    private readonly BlockGroup m_BlockGroup;

    /// <summary>
    /// The block name, CPU and group are stored without checks; the other four dependencies throw
    /// ArgumentNullException when null.
    /// </summary>
    public SystemFunctionInBrivobexCreator(IExternalServices externalServices, IBlockClassificationHeaderDecorator classificationHeaderDecorator, string blockName, IFCpu fCpu, BlockGroup blockGroup, IBlocksFinder blocksFinder, ISystemGeneratedBrivobexBlockSettings systemGeneratedBrivobexBlockSettings)
    {
      m_BlockClassificationHeaderDecorator = classificationHeaderDecorator ?? throw new ArgumentNullException("classificationHeaderDecorator");
      m_ExternalServices = externalServices ?? throw new ArgumentNullException("externalServices");
      m_BlockName = blockName;
      m_FCpu = fCpu;
      m_BlockGroup = blockGroup;
      m_BlocksFinder = blocksFinder ?? throw new ArgumentNullException("blocksFinder");
      m_SystemGeneratedBrivobexBlockSettings = systemGeneratedBrivobexBlockSettings ?? throw new ArgumentNullException("systemGeneratedBrivobexBlockSettings");
    }

    /// <summary>
    /// basedBlock is not used, and each call creates a new function from the constructor's values
    /// only.
    /// </summary>
    public IFBlock Create(IFBlock basedBlock)
    {
      NameObjectCollection initializationValues = new NameObjectCollection
      {
        { "TypePostfix", "Safety" },
        { "AutoNumber", true }
      };

      // This must run before CreateFFunction, since the decorated values are passed into it.
      m_BlockClassificationHeaderDecorator.DecorateInitialValues(
        initializationValues,
        new FBlockIdentity(
          BlockMainRole.Frame,
          BlockOrigin.FCompiler,
          m_BlockGroup,
          BlockName.GenericId));
      IFFunction brivobexBlock = m_ExternalServices.GetBlockService().CreateFFunction(m_FCpu, FindUniqueBlockName(m_BlockName), initializationValues);
      // These flags and the shared settings are applied after creation, on the returned wrapper.
      brivobexBlock.HiddenFromUser = true;
      brivobexBlock.OpensWithoutCreationOfTagsForSimpleAccess = true;
      m_SystemGeneratedBrivobexBlockSettings.ApplyCodeBlockSettings(brivobexBlock);
      return brivobexBlock;
    }

    private string FindUniqueBlockName(string proposedName)
    {
      // The proposal carries no suffix, the search is limited to FC blocks in this CPU, and
      // ForceNumberedName is passed on every call.
      return m_BlocksFinder.FindUniqueBlockName(BlockNameTemplate.GetObject(proposedName, "{0}", string.Empty, 1), m_FCpu, BlockClass.FC, TRefBehaviour.ForceNumberedName);
    }
  }
}
