using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;

namespace Siemens.Welrator.Safety.Core.SignatureService.GenerationHardwareBlockSignature
{
  /// <summary>
  /// This class responsible for calculating and checking the hardware signature for the 
  /// "FIO status" of the F-CPU.
  /// </summary>
  internal class GenerationHardwareSignatureForFIOStatusCalculator : IGenerationHardwareSignatureForFIOStatusCalculator
  {
    private const int NoRuntimeGroupFoundId = -1;

    /// <summary>
    /// Calculates the hardware signature.
    /// </summary>
    /// <param name="fCpu">Firmware interface of the F-Cpu</param>
    /// <param name="plainTree">The plain tree of the tree service</param>
    /// <returns>The hardware signature.</returns>
    public uint Calculate(IFCpu fCpu, ITreeEnumeration plainTree)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException("fCpu");
      }

      if (plainTree == null)
      {
        throw new ArgumentNullException("plainTree");
      }

      const uint signature = 0x00000001u;

      // Modules are sorted by input base address so the checksum does not depend on the order
      // FModules returns; two modules with the same address keep their source order.
      IEnumerable<IFModule> modules = fCpu.FModules.OrderBy(t => t.ModuleInformation.InputBaseAddress).ToList();
      if (modules.Any())
      {
        return Calculate(modules, signature, GetModuleRuntimeGroupUsage(modules, plainTree));
      }

      return signature;
    }

    /// <summary>        
    /// Calculates the hardware signature.
    /// </summary>       
    private uint Calculate(
      IEnumerable<IFModule> fModules, 
      uint signature, 
      Dictionary<IFModule, int> moduleRuntimeGroupUsage)
    {
      // Whether DISABLED is folded in is decided once from the first module and then applied to
      // every module; with no modules this method is never reached.
      bool fDisabledIsPresent = fModules.First().Idb.CompileInterface.HasCompileInterfaceMember(
        LibraryDriverNames.DISABLED);

      foreach (IFModule fModule in fModules)
      {
        ICoverModule coverModule = fModule.GetDriverConceptModule<ICoverModule>();
        IDriverCoverInstance idbOfCoverModule = coverModule.UserRelevantInstance;
        ICoverCriteria coverCriteria = idbOfCoverModule.Schema.CoverCriteria;

        // The CRC is chained: each call takes the previous value as its seed, so reordering these
        // steps or the modules changes the result.
        signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(GetByteArray(idbOfCoverModule.Name), signature);
        signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(BitConverter.GetBytes(fModule.ModuleInformation.InputBaseAddress), signature);
        signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(GetByteArray(LibraryDriverNames.QBAD), signature);

        if (fDisabledIsPresent)
        {
          signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(GetByteArray(LibraryDriverNames.DISABLED), signature);
        }

        // Per module the fields are folded as driver name, base address, QBAD name, optional
        // DISABLED name, PROFIsafe mode, RIO flag (1 or 0), then runtime group id.
        signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc((int)coverCriteria.PsMode, signature);
        signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(coverCriteria.RioMode ? 1 : 0, signature);
        // A module found in no runtime group contributes -1, so moving a module into or out of a
        // group changes the checksum.
        signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(moduleRuntimeGroupUsage[fModule], signature);

        // Channel activation is covered only for modules in PROFIsafe V2 with RIO mode on (as 050's FIO status block writes
        // their qualifier lines); other
        // modules add nothing per channel.
        if (coverCriteria.PsMode == ProfisafeMode.ProfisafeV2 && coverCriteria.RioMode)
        {
          signature = CalculateForChannelActivation(coverModule, signature);
        }
      }

      return signature;
    }

    private uint CalculateForChannelActivation(ICoverModule coverModule, uint signature)
    {
      // Channels are taken in channel number order so the folded addresses form a fixed sequence.
      foreach (IFChannelCore fChannel in from t in coverModule.Channels select t.Channel into t orderby t.ChannelNumber select t)
      {
        for (uint subChannelIndex = 0; subChannelIndex < fChannel.SubChannelCount; subChannelIndex++)
        {
          if (!fChannel.SubChannelIsActivated(subChannelIndex))
          {
            continue;
          }

          // Only active subchannels are folded, each as its qualifier start address plus the
          // subchannel index; for example start address 40 with subchannels 0 and 2 active adds 40
          // then 42.
          signature = Siemens.Welrator.Safety.Interface.Common.Crc32.Calc((int)(fChannel.QualifierBitStartAddress + subChannelIndex), signature);
        }
      }

      return signature;
    }

    /// <summary>
    /// Returns a dictionary with all F-modules which are used in the F-Runtime group
    /// </summary>
    /// <param name="fModules">The F-modules of the F-System</param>
    /// <param name="plainTree">The plain tree</param>
    private Dictionary<IFModule, int> GetModuleRuntimeGroupUsage(IEnumerable<IFModule> fModules, ITreeEnumeration plainTree)
    {
      var items = new Dictionary<IFModule, int>();

      // Each tree entry is turned into its runtime group plus the set of modules it uses, so the
      // membership test per module is a hash lookup.
      var fModuleRuntimeGroupCollection = plainTree.Select(t => new Tuple<IFRuntimegroup, HashSet<IFModule>>(
        t.Runtimegroup, new HashSet<IFModule>(t.UsedFModules.Select(x => x.FModule)))).ToList();

      foreach (IFModule fModule in fModules)
      {
        int runtimeGroupId = NoRuntimeGroupFoundId;

        // If a module is used by several groups, the first entry in tree order wins.
        Tuple<IFRuntimegroup, HashSet<IFModule>> tuple = fModuleRuntimeGroupCollection.FirstOrDefault(t => t.Item2.Contains(fModule));

        if (tuple != null)
        {
          runtimeGroupId = tuple.Item1.RuntimegroupID;
        }

        items.Add(fModule, runtimeGroupId);
      }

      return items;
    }

    /// <summary>
    /// Gets the Byte Array.
    /// </summary>       
    private byte[] GetByteArray(string value)
    {
      // Each char becomes its 2 UTF-16 bytes via BitConverter, in the machine's byte order, so
      // "AB" gives 4 bytes.
      return value.ToCharArray().SelectMany(BitConverter.GetBytes).ToArray();
    }
  }
}
