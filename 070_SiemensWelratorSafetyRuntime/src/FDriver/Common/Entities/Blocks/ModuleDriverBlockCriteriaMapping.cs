/*
 * Builds the block information records used to generate module driver FBs, for classic modules and
 * for cover modules. Both MapModuleDriver overloads copy the FB number and CPU, take the larger of
 * the failsafe input and output byte lengths, and derive the ProfisafeMode from the F-parameter
 * version mode and the CRC seed flag through a lookup table built on first use. Combinations not
 * in the table throw InvalidOperationException.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks
{
  class ModuleDriverBlockCriteriaMapping : IDriverBlockCriteriaMapping
  {
    /// <summary>
    /// Used as a dictionary key; default struct equality compares the field values, so two
    /// instances with equal values find the same entry.
    /// </summary>
    private struct PROFIsafeVersionCriteria
    {
      [UsedImplicitly]
      public uint FParVersionMode { get; set; }
      [UsedImplicitly]
      public bool F_CRC_Seed { get; set; }
    }

    /// <summary>
    /// Built on first access and reused afterwards.
    /// </summary>
    private Dictionary<PROFIsafeVersionCriteria, Siemens.Welrator.Safety.Interface.ProfisafeMode> m_ProfisafeModeMap;
    private IDictionary<PROFIsafeVersionCriteria, Siemens.Welrator.Safety.Interface.ProfisafeMode> ProfisafeModeMap
    {
      get
      {
        if (m_ProfisafeModeMap == null)
        {
          // Three combinations are known: mode 0 without seed, mode 1 without seed and mode 1 with
          // seed. Mode 0 with seed, or any other mode value, has no entry.
          m_ProfisafeModeMap = new Dictionary<PROFIsafeVersionCriteria, Siemens.Welrator.Safety.Interface.ProfisafeMode>
            {
              { new PROFIsafeVersionCriteria
                {
                  FParVersionMode = 0
                  , F_CRC_Seed = false
                }, Siemens.Welrator.Safety.Interface.ProfisafeMode.Prof2_2_UDT93 },
              { new PROFIsafeVersionCriteria
                {
                  FParVersionMode = 1
                  , F_CRC_Seed = false
                }, Siemens.Welrator.Safety.Interface.ProfisafeMode.Prof2_6_UDT103 },
              { new PROFIsafeVersionCriteria
                {
                  FParVersionMode = 1
                  , F_CRC_Seed = true
                }, Siemens.Welrator.Safety.Interface.ProfisafeMode.Prof2_6_Seed_UDT103 }
            };
        }
        return m_ProfisafeModeMap;
      }
    }

    /// <summary>
    /// Classic modules get no Xp123 or direction information, unlike the cover module overload.
    /// </summary>
    public ClassicModuleDriverBlockInformation MapModuleDriver(IFModule periphery, int fbNumber)
    {
      ClassicModuleDriverBlockInformation result = new ClassicModuleDriverBlockInformation();
      result.BlockNumber = fbNumber;
      result.FCpu = periphery.FCpu;
      result.LongestDataLength = GetLongestDataLength(periphery.DataStructure);
      result.ProfisafeMode = GetProfisafeMode(periphery.ModuleInformation, periphery.ModuleInformationExtension);
      return result;
    }

    /// <summary>
    /// The cover module overload takes data and PROFIsafe details from the wrapped module and adds
    /// the Xp123 flag and the direction.
    /// </summary>
    public PlusModuleDriverBlockInformation MapModuleDriver(ICoverModule coverModule, int fbNumber, Direction direction)
    {
      PlusModuleDriverBlockInformation result = new PlusModuleDriverBlockInformation();
      result.BlockNumber = fbNumber;
      result.FCpu = coverModule.FCpu;
      result.LongestDataLength = GetLongestDataLength(coverModule.Module.DataStructure);
      result.UseXp123 = coverModule.IsXp123Module;
      result.Direction = direction;
      result.ProfisafeMode = GetProfisafeMode(coverModule.Module.ModuleInformation, coverModule.Module.ModuleInformationExtension);
      return result;
    }

    /// <summary>
    /// For example, 12 failsafe input bytes and 6 output bytes give 12.
    /// </summary>
    private int GetLongestDataLength(IFModuleDataStructure structure)
    {
      return Math.Max(structure.LengthByteInWithFailsafe, structure.LengthByteOutWithFailsafe);
    }

    /// <summary>
    /// Only an F_CRC_Seed value of 1 counts as seeded; any other value maps to false. For example,
    /// version mode 1 with seed 1 gives Prof2_6_Seed_UDT103.
    /// </summary>
    private ProfisafeMode GetProfisafeMode(IFModuleInformation fModuleInformation, IFModuleInformationExtension fModuleInformationExtension)
    {
      var profisafeVersion = new PROFIsafeVersionCriteria
      {
        FParVersionMode = fModuleInformation.FParVersionMode,
        F_CRC_Seed = (fModuleInformationExtension.F_CRC_Seed == 1)
      };

      // Unmapped combinations stop the mapping with an exception instead of returning a default
      // mode.
      if (!ProfisafeModeMap.ContainsKey(profisafeVersion))
      {
        throw new InvalidOperationException("Unknown PROFIsafeMode");
      }

      return ProfisafeModeMap[profisafeVersion];
    }
  }
}
