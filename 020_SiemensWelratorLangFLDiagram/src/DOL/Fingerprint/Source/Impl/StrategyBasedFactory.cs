namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl
{
  using System;
  using System.Linq;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.PlcLanguages.Fingerprints;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

  internal static class StrategyBasedFactory
  {
    private const string c_NotExistingIdent = "NotExistingIdent";
    private const string c_AdditionalInfoFormatString = "AdditionalLocationInfo({0})";

    /// <summary>
    /// <see cref="NetFingerprintDataSource"/>
    /// </summary>
    /// <param name="configurationData"><see cref="NetFingerprintDataSource"/></param>
    /// <param name="computationContext"><see cref="NetFingerprintDataSource"/></param>
    /// <returns>New <see cref="IFingerprintDataSource"/> based on the base compile unit.</returns>
    internal static IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
    {
      if (computationContext == null)
      {
        throw new ArgumentNullException("computationContext");
      }

      // Only the code fingerprint and the program code without comments are accepted; any other
      // fingerprint id throws.
      if (computationContext.FingerprintId != FingerprintId.Code
        && computationContext.FingerprintId != FingerprintId.ProgramCodeWithOutComments)
      {
        throw new ArgumentException("Can only handle Code fingerprint", "computationContext");
      }

      // configurationData is dereferenced without a null check, so a null argument surfaces as a
      // NullReferenceException rather than an ArgumentNullException.
      var compileUnit = configurationData.RawObject as ICompileUnit;
      if (compileUnit == null)
      {
        throw new ArgumentException("Expect ICompileUnit as RawObject", "configurationData");
      }

      if (!IsResponsibleFor(compileUnit.ProgrammingLanguage))
      {
        throw new ArgumentException("Unexpected programming language " + compileUnit.ProgrammingLanguage,
          "configurationData");
      }

      // The parent block supplies the ident manager that both resolvers capture, so it is
      // validated before they are created.
      if (compileUnit.Parent == null)
      {
        throw new ArgumentException("Expect valid code block", "configurationData");
      }

      if (compileUnit.Parent.IdentManager == null)
      {
        throw new ArgumentException("Expect valid IdentManager", "configurationData");
      }

      var refIdToStringResolver = CreateRefIdToStringResolver(compileUnit.Parent.IdentManager);
      // The compile unit's own RefID is captured so that instruction usage is looked up in this
      // block.
      var additionalInfoResolver = CreateAdditionalInfoResolver(compileUnit.Parent.IdentManager, compileUnit.RefID);
      return new NetBased.DataSource.NetFingerprintDataSource(compileUnit, refIdToStringResolver, additionalInfoResolver);
    }

    /// <summary>
    /// Creates the delegate method that give contract refId to string resolver.
    /// </summary>
    /// <param name="identManager">Ident manager in use.</param>
    /// <returns>Delegate method needed by the contract RefIdStringResolver.</returns>
    private static Func<int /* refId */, string> CreateRefIdToStringResolver(IIdentManagerExternal identManager)
    {
      return (refId) =>
      {
        // contract "specification" of RefIdStringResolver
        var ident = identManager.Get(refId);
        // An unknown ref id resolves to a fixed marker instead of null, so the fingerprint stays
        // deterministic.
        return ident != null ? ident.Display() : c_NotExistingIdent;
      };
    }

    /// <summary>
    /// Creates the delegate method that can resolve additional infos.
    /// </summary>
    /// <param name="identManager">Ident manager in use.</param>
    /// <param name="compileUnitId">RefId of compileunit ident.</param>
    /// <returns>Delegate method needed.</returns>
    private static Func<int /* refId */, uint /* elementId */, string> CreateAdditionalInfoResolver(IIdentManagerExternal identManager, int compileUnitId)
    {
      // elementId is cast from uint to int for the lookup; values above int.MaxValue become
      // negative.
      return (refId, elementId) =>
      {
        var ident = identManager.Get(refId);
        var instruction = ident as IInstruction;

        var instructionUsage
          = instruction?.GetInstructionUsageForLocation(compileUnitId, (int)elementId);

        var values = instructionUsage?.TemplateValueHandler.GetTemplateValues();
        // With no template values the result is an empty string, which adds nothing to the
        // fingerprint.
        if (values == null || values.Count == 0)
        {
          return string.Empty;
        }

        // Values are joined with single spaces in the order returned, e.g. N=8 and T=Int gives
        // "AdditionalLocationInfo(N=8 T=Int)". Reordering changes the fingerprint.
        return string.Format(c_AdditionalInfoFormatString,
          values.Aggregate(
            "",
            (previous, value) => previous
              + (string.IsNullOrEmpty(previous) ? "" : " ")
              + value.Name
              + "="
              + value.Value));
      };
    }

    /// <summary>
    /// Checks, if the given programming language can be handled by this factory.
    /// </summary>
    /// <param name="programmingLanguage">Programming language of the respective code block.</param>
    /// <returns>True, if the given programming language is supported, false otherwise.</returns>
    private static bool IsResponsibleFor(ProgrammingLanguage programmingLanguage)
    {
      // Only the FBD variants are accepted, including the graph and V1 forms; all other languages
      // are rejected.
      switch (programmingLanguage)
      {
      case ProgrammingLanguage.FBD:
      case ProgrammingLanguage.FBD_V1:
      case ProgrammingLanguage.FBDGraph:
      case ProgrammingLanguage.FBDGraph_V1:
        return true;

      default:
        return false;
      }
    }
  }
}
