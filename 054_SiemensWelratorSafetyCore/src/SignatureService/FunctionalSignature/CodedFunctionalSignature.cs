/*
 * Computes the coded functional and system signatures of a coded tree, and the module functional
 * hardware signatures of an F-CPU, by delegating to objects from the coded BL factory.
 * CalculateFunctionalSignatures binds the tree to the factory, builds a tree creator and source
 * analyzer from it and keeps the resulting determination. CalculateSystemSignatures and
 * UpdateCodedSystemSignature reuse that determination, so they need the functional call to run
 * first. Both can write the tree to XML when a developer setting is on, and
 * CalculateSystemSignatures also stores it for know-how protection. Dispose releases the
 * determination and the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Automation.Basics.Utils;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.KnowHowProtection;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
  /// <summary>
  /// The central object for dealing with coded functional signatures of a <see cref="ICodedTree"/>.
  /// </summary>
  internal class CodedFunctionalSignature : ICodedFunctionalSignature, IDisposable
  {
    private readonly IKnowHowProtectionTreeStorage m_KnowHowProtectionTreeStorage;

    private bool m_Disposed;
    /// <summary>
    /// Holds the determination from the latest CalculateFunctionalSignatures call; the
    /// system-signature methods reuse it and throw while it is null.
    /// </summary>
    private IFSignatureDetermination m_Determination;

      /// <summary>
    /// Gets or sets the BlFactory.
    /// </summary>       
    private ICodedFunctionalSignatureBlFactory BlFactory
    {
      get;
      // Settable so that Dispose can clear it after disposing the factory.
      set;
    }

    /// <summary>
    /// Gets the Failsafe DevSetting.
    /// </summary>
    private IFailsafeDevSetting FailsafeDevSetting
    {
      get;
    }

    /// <summary>
    /// Accepts the general factory interface but requires the coded subtype, checking the factory
    /// for null, then its type, then the storage and the settings.
    /// </summary>
    public CodedFunctionalSignature(
      IFunctionalSignatureBlFactory functionalSignatureBlFactory,
      IFailsafeDevSetting failsafeDevSetting, 
      IKnowHowProtectionTreeStorage knowHowProtectionTreeStorage)
    {
      if (functionalSignatureBlFactory == null)
      {
        throw new ArgumentNullException("functionalSignatureBlFactory");
      }

      // A factory implementing only IFunctionalSignatureBlFactory is rejected, and the message
      // names its runtime type.
      if (!(functionalSignatureBlFactory is ICodedFunctionalSignatureBlFactory))
      {
        throw new ArgumentException(
          "Wrong type " + functionalSignatureBlFactory.GetType().Name + " of a functionalSignatureBlFactory detected");
      }

      m_KnowHowProtectionTreeStorage = knowHowProtectionTreeStorage ?? throw new ArgumentNullException("knowHowProtectionTreeStorage");
      BlFactory = (ICodedFunctionalSignatureBlFactory)functionalSignatureBlFactory;

      FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException("failsafeDevSetting");

      // This is a static flag, so the developer setting of the most recently constructed instance
      // applies to all FSDebug output.
      FSDebug.EnableWriteDebugMessages =
        FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FunctionalSignatureDetailMessages);
    }

    public bool CalculateFunctionalSignatures(ICodedTree codedTree)
    {
      CheckForDisposed();

      // The tree is set on the factory before any of the objects below are requested from it.
      BlFactory.SetCodedTree(codedTree);

      IFETreeCreator treeCreator = 
        BlFactory.GetTreeCreator(
          BlFactory.GetDependencyResolution<IFCodedSourceElement, IInterfaceParameter>(), 
          BlFactory.GetBlockParser());

      ISourceAnalyzer sourceAnalyzer = 
        BlFactory.GetSourceAnalyzer(treeCreator, codedTree, preProtectRun: true);

      // Each call disposes the previous determination before storing the new one.
      m_Determination?.Dispose();
      m_Determination = BlFactory.GetFSignatureDetermination(sourceAnalyzer, codedTree);
      m_Determination.DetermineSignature(
        signatureGroup: FSignatureTypeGroup.FunctionalSignature, 
        fProgramFeTree: out IFProgramFETree fProgramFeTree);

      // True only when the determination produced a software functional signature for the tree.
      return fProgramFeTree.CalculatedSignatures.SoftwareFunctionalSignature.HasValue;
    }

    /// <summary>
    /// Creates / completes the coded system signatures.
    /// </summary>
    public void CalculateSystemSignatures(IFCpu cpu)
    {
      if (cpu == null)
      {
        throw new ArgumentNullException("cpu");
      }

      // The system signature is determined by the same determination that produced the functional
      // signature, so the functional signature must be calculated first.
      if (m_Determination == null)
      {
        throw new InvalidOperationException("Tried to calculate a coded systemsignature without calculating functional signature before.");
      }

      CheckForDisposed();

      m_Determination.DetermineSignature(FSignatureTypeGroup.SystemSignature, out IFProgramFETree fProgramFeTree);
      // Stores the tree together with only those F-blocks whose plain code is user F source and
      // not know-how protected and locked.
      m_KnowHowProtectionTreeStorage.Store(
        fProgramFeTree, 
        GetCodedBlockNotKnowHowProtected(cpu.FailsafeProgram.GetAllFBlocks()));

      // For a CPU named "PLC_1" the base name is "PLC_1_Main_C".
      SerializeFeTree(fProgramFeTree, cpu.Name + "_Main_C");
    }

    /// <summary>
    /// Update coded system signatures.
    /// </summary>        
    public void UpdateCodedSystemSignature(IFCpu cpu)
    {
      if (cpu == null)
      {
        throw new ArgumentNullException("cpu");
      }
 
      if (m_Determination == null)
      {
        throw new InvalidOperationException("Tried to calculate a coded systemsignature without calculating functional signature before.");
      }

      CheckForDisposed();
      
      // Unlike CalculateSystemSignatures, this redetermines the signature without storing the tree
      // for know-how protection.
      m_Determination.DetermineSignature(FSignatureTypeGroup.SystemSignature, out IFProgramFETree fProgramFeTree);

      // The "_Post_C" suffix keeps this dump separate from the "_Main_C" one.
      SerializeFeTree(fProgramFeTree, cpu.Name + "_Post_C");
    }

    public uint CalculateModuleFunctionalHardwareSignature(IFInstanceDataBlock coverIdb)
    {
      IModuleFunctionalHardwareSignatureCalculator calculator = BlFactory.GetModuleFunctionalHardwareSignatureCalculator(
        FhwsCalculationSource.OnlyIdb);

      // The calculator is created with FhwsCalculationSource.OnlyIdb for this single instance data
      // block.
      return calculator.CalculateForIdb(coverIdb);
    }

    public IDictionary<IFBlock, uint> CalculateAllModuleFunctionalHardwareSignatures(IFCpu cpu)
    {
      IModuleFunctionalHardwareSignatureCalculator calculator =
        BlFactory.GetModuleFunctionalHardwareSignatureCalculator(FhwsCalculationSource.PriorityOnIdb);

      // The calculator uses PriorityOnIdb and fills the dictionary, keyed by F-block, that is
      // returned unchanged.
      calculator.CalculateForAllModules(cpu, out IDictionary<IFBlock, uint> fModuleFhwsList);      
      return fModuleFhwsList;
    }

    public void Dispose()
    {
      // Repeated calls return immediately, and the flag is set before cleanup so that later calls
      // to the signature methods see the object as disposed.
      if (m_Disposed)
      {
        return;
      }

      m_Disposed = true;

      if (m_Determination != null)
      {
        m_Determination.Dispose();
        m_Determination = null;
      }

      if (BlFactory != null)
      {
        BlFactory.Dispose();
        BlFactory = null;
      }
    }

    /// <summary>
    /// Serializes the <see cref="IFProgramFETree"/> object into an xml file when the corresponding developer setting is active.
    /// </summary>       
    private void SerializeFeTree(IFProgramFETree fProgramFeTree, string baseName)
    {
      // Without this setting, no serializer is requested from the factory.
      if (!FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FunctionalSignatureMessagesXml))
      {
        return;
      }

      // The detail and doc-type flags are read from the developer settings on each call.
      BlFactory.GetFETreeSerializer().Serialize<IFCodedSourceElement>(
        fProgramFeTree,
        baseName,
        false,
        FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FunctionalSignatureDetailMessages),
        FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FunctionalSignatureMessagesXmlWithDocType)
    );
    }

    private IEnumerable<IFBlock> GetCodedBlockNotKnowHowProtected(IEnumerable<IFBlock> codedTreeBlocks)
    {
      // OfType drops blocks whose extension is not a coded block, so only coded blocks with a
      // plain block that passes both checks are kept.
      return from t in codedTreeBlocks.Select(t => t.FBlockExtension).OfType<IFCodedBlock>()
             where t.HasPlainBlock && !t.IsPlainCodeBlockUserKnowHowProtectedAndLocked && IsPlainUserSource(t.PlainBlock)
             select t.FBlock;
    }

    private bool IsPlainUserSource(IFPlainBlock plainBlock)
    {
      // Both conditions are required: a plain block from the user program that is not in group F
      // is excluded.
      return plainBlock.Origin == BlockOrigin.UserProgram && plainBlock.Group == BlockGroup.F;
    }

    private void CheckForDisposed()
    {
      // Called by the signature-calculation methods to stop use after Dispose.
      if (m_Disposed)
      {
        throw new ObjectDisposedException(GetType().FullName);
      }
    }
  }
}
