using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
  /// <summary>
  /// Does not store anything, since the signatures are already stored
  /// within the implicit and explicit execution info of the IFBlocks.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class PlainFSignatureWriter : BaseFSignatureWriter
  {
    /// <summary>
    /// The base writer receives the device setting; this class adds no state of its own.
    /// </summary>
    public PlainFSignatureWriter(IFailsafeDevSetting devSetting) : base(devSetting) { }

    #region Implementation of IFSignatureWriter

    /// <summary>
    /// The system signature is NOT stored persistently for Plain programs.
    /// </summary>
    public override void StoreCalculatedSystemSignature(IFProgram fProgram, IFProgramFETree fProgramFeTree)
    {
    }

    /// <summary>
    /// Stores the IFBlock signature within the explicit and implicit execution infos of the IFBlock.
    /// </summary>
    public override void StoreCalculatedFunctionalSignatures(IFProgram fProgram, IFProgramFETree fProgramFeTree)
    {
      // The FE tree is walked runtime group, then OB with its ISP, then block, so each OB gets its
      // signature before its blocks do.
      foreach (IRuntimegroupFETree runtimeGroup in fProgramFeTree)
      {
        foreach (IFobFunctionalElement obAndISP in runtimeGroup)
        {
          // The OB signature is read as an unsigned value and written to the organisation block
          // itself.
          SetBlocksFSignature(obAndISP.FOrganisationBlock, obAndISP.FobSignature.GetValue<uint>());

          foreach (IBlockFunctionalElement fBlock in obAndISP)
          {
            // Library blocks are skipped, because their signatures come from the KlbFilter files
            // and not from this calculation.
            if (fBlock is ILibraryCodeBlockFunctionalElement)
            {
              continue;
            }
            // No calculation of FSignatures for the library block, as they are stored within the special KlbFilter files
            StoreBlockFSignature(fBlock);
          }
        }
      }
    }

    /// <summary>
    /// Resets both the plain source blocks and the plain source instance DBs, each together with
    /// its instance DBs.
    /// </summary>
    public override void ResetStoredSignatures(IFProgram fProgram)
    {
      // Only extensions that are plain source blocks are selected here. Instance DBs are handled
      // in the second pass below.
      var fBlockExtensions = fProgram.GetAllFExtensionBlocks().Where(extension => extension is IFPlainSourceBlock);
      foreach (var fBlockExtension in fBlockExtensions)
      {
        ResetBlockFSignatureWithIDBs(fBlockExtension.FBlock);
      }
      var sourceBlocks = fProgram.GetAllFExtensionBlocks().Where(extension => extension is IFPlainSourceInstanceDb);
      foreach (var fBlockExtension in sourceBlocks)
      {
        ResetBlockFSignatureWithIDBs(fBlockExtension.FBlock);
      }
    }
    #endregion
  }
}
