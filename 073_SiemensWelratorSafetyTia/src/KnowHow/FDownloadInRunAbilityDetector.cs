using System.Collections.Generic;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Tia.KnowHow;
using System.Linq;
using System;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
  /// <summary>
  /// Generic PLC exception configuration.
  /// </summary>
  internal static class FDownloadInRunAbilityDetector
  {
    // F-Devices with limited improvement, only F-Application
    internal static readonly List<string> s_NoFactor1WorkMemory = new List<string>()
    {
      @"^6(?:ES7|AG1|AG2) 212-1AF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 212-1HF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 214-1AF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 214-1HF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 214-1KF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 215-1AF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 215-1HF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 510-1SJ00-",      // S7-1508S
      @"^6(?:ES7|AG1|AG2) 510-1SJ01-",      // S7-1508S
      @"^6(?:ES7|AG1|AG2) 511-1FK00-",      // FW V1.0, 511-1FK00-1AB0 
      @"^6(?:ES7|AG1|AG2) 511-1FK01-",      // FW V2.1
      @"^6(?:ES7|AG1|AG2) 511-1FK02-",      // FW V2.1
      @"^6(?:ES7|AG1|AG2) 511-1UK01-",      // FW V2.1
      @"^6(?:ES7|AG1|AG2) 512-1SK00-",      // FW V1.0, 512-1SK00-1AB0 
      @"^6(?:ES7|AG1|AG2) 512-1SK01-",      // FW V1.0
      @"^6(?:ES7|AG1|AG2) 513-1FL00-",      // FW V1.0 ,513-1FL00-1AB0
      @"^6(?:ES7|AG1|AG2) 513-1FL01-",      // FW V1.5              
      @"^6(?:ES7|AG1|AG2) 513-1FL02-",      // FW V1.5
      @"^6(?:ES7|AG1|AG2) 513-2GL00-",      // FW V2.0, 513-2GL00-x0x0
      @"^6(?:ES7|AG1|AG2) 515-2FM00-",
      @"^6(?:ES7|AG1|AG2) 515-2FM01-",
      @"^6(?:ES7|AG1|AG2) 515-2FM02-",
      @"^6(?:ES7|AG1|AG2) 515-2UM01-",
      @"^6(?:ES7|AG1|AG2) 516-3FN00-",
      @"^6(?:ES7|AG1|AG2) 516-3FN01-",
      @"^6(?:ES7|AG1|AG2) 516-3FN02-",
      @"^6(?:ES7|AG1|AG2) 516-2GN00-",      // FW V2.0
      @"^6(?:ES7|AG1|AG2) 517-3FP00-",
      @"^6(?:ES7|AG1|AG2) 517-3FP01-",
      @"^6(?:ES7|AG1|AG2) 517-3UP00-",
      @"^6(?:ES7|AG1|AG2) 518-4FP00-",      // BNVFEKOGDI-310
      @"^6(?:ES7|AG1|AG2) 518-4FX00-",
      @"^6(?:ES7|AG1|AG2) 518-4JP00-",      // BNVFEKOGDI-310
      @"^6(?:ES7|AG1|AG2) 518-4UP00-",
      @"^6(?:ES7|AG1|AG2) 672-5SC01-",
      @"^6(?:ES7|AG1|AG2) 672-5WC11-",      // V1.0
      @"^6(?:ES7|AG1|AG2) 672-5SC11-",
      @"^6(?:ES7|AG1|AG2) 672-7FC01-",      // FW V1.0
      @"^6(?:ES7|AG1|AG2) 672-7FC02-",      // FW V1.0
      @"^6(?:ES7|AG1|AG2) 672-8FC01-",
      @"^6(?:ES7|AG1|AG2) 672-8FC02-",
      @"^6(?:ES7|AG1|AG2) 672-8UC02-",      // V1.0
      @"^6FC5 518-4FP00-"                   // FW V1, 518-4FP00-...(7/A507893)
    };

    // F-Devices with limited improvement, only F-Application - FW 3.0 +
    internal static readonly List<string> s_NoFactor1WorkMemory_If_FWlower3_0 = new List<string>()
    {
      @"^6(?:ES7|AG1|AG2) 516-3UN00-",
      @"^6(?:ES7|AG1|AG2) 615-4DF10-",      // V2.x
      @"^6(?:ES7|AG1|AG2) 615-7DF10-"       // V2.x
    };

    // F-Devices without feature support for consistent download in RUN (full check)
    internal static readonly List<string> s_NoConsistentFDownloadRun = new List<string>()
    {
      @"^6(?:ES7|AG1|AG2) 212-1AF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 212-1HF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 214-1AF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 214-1HF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 214-1KF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 215-1AF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 215-1HF40-",      // not in group list, BNVFTRAFD-1325
      @"^6(?:ES7|AG1|AG2) 510-1SJ00-",      // S7-1508S
      @"^6(?:ES7|AG1|AG2) 510-1SJ01-",      // S7-1508S
      @"^6(?:ES7|AG1|AG2) 511-1FK00-",      // FW V1.0, 511-1FK00-1AB0 
      @"^6(?:ES7|AG1|AG2) 511-1FK01-",      // FW V2.1
      @"^6(?:ES7|AG1|AG2) 511-1FK02-",      // FW V2.1
      @"^6(?:ES7|AG1|AG2) 511-1UK01-",      // FW V2.1
      @"^6(?:ES7|AG1|AG2) 512-1SK00-",      // FW V1.0, 512-1SK00-1AB0 
      @"^6(?:ES7|AG1|AG2) 512-1SK01-",      // FW V1.0
      @"^6(?:ES7|AG1|AG2) 513-1FL00-",      // FW V1.0 ,513-1FL00-1AB0
      @"^6(?:ES7|AG1|AG2) 513-1FL01-",      // FW V1.5              
      @"^6(?:ES7|AG1|AG2) 513-1FL02-",      // FW V1.5
      @"^6(?:ES7|AG1|AG2) 513-2GL00-",      // FW V2.0, 513-2GL00-x0x0
      @"^6(?:ES7|AG1|AG2) 515-2FM00-",
      @"^6(?:ES7|AG1|AG2) 515-2FM01-",
      @"^6(?:ES7|AG1|AG2) 515-2FM02-",
      @"^6(?:ES7|AG1|AG2) 515-2UM01-",
      @"^6(?:ES7|AG1|AG2) 516-3FN00-",
      @"^6(?:ES7|AG1|AG2) 516-3FN01-",
      @"^6(?:ES7|AG1|AG2) 516-3FN02-",
      @"^6(?:ES7|AG1|AG2) 516-2GN00-",      // FW V2.0
      @"^6(?:ES7|AG1|AG2) 672-5SC01-",
      @"^6(?:ES7|AG1|AG2) 672-5SC11-",
      @"^6(?:ES7|AG1|AG2) 672-5WC11-",      // V1.0
      @"^6(?:ES7|AG1|AG2) 672-7FC01-",      // FW V1.0
      @"^6(?:ES7|AG1|AG2) 672-8FC01-"
    };

    // F-Devices with limited feature support for consistent download in RUN (full check)
    internal static readonly List<string> s_LimitedConsistentFDownloadRun_FW_3_0 = new List<string>()
    {
      @"^6(?:ES7|AG1|AG2) 517-3FP00-",
      @"^6(?:ES7|AG1|AG2) 517-3FP01-",
      @"^6(?:ES7|AG1|AG2) 517-3UP00-",
      @"^6(?:ES7|AG1|AG2) 518-4FP00-",      // BNVFEKOGDI-310
      @"^6(?:ES7|AG1|AG2) 518-4FX00-",
      @"^6(?:ES7|AG1|AG2) 518-4JP00-",      // BNVFEKOGDI-310
      @"^6(?:ES7|AG1|AG2) 518-4UP00-",
      @"^6FC5 518-4FP00-"
    };

    // F-Devices with limited feature support for consistent download in RUN (full check)
    internal static readonly List<string> s_LimitedConsistentFDownloadRun_FW_30_0 = new List<string>()
    {
      @"^6(?:ES7|AG1|AG2) 672-7FC02-",      // FW V1.0
      @"^6(?:ES7|AG1|AG2) 672-8FC02-",
      @"^6(?:ES7|AG1|AG2) 672-8UC02-",      // V1.0
    };

    // F-Devices with limited fea support for consistent download in RUN - V3.0 + 
    internal static readonly List<string> s_ConsistentFDownloadRun_FW_3_0 = new List<string>()
    {
      @"^6(?:ES7|AG1|AG2) 516-3UN00-",
      @"^6(?:ES7|AG1|AG2) 615-4DF10-",      // FW V2.x
      @"^6(?:ES7|AG1|AG2) 615-7DF10-"       // FW V2.x
    };

    // internal Regex's, because lists not visible out of tia.kh dll
    internal static readonly Regex s_Regex_NoFactor1WorkMemory =
      new Regex(string.Join("|", s_NoFactor1WorkMemory));
    /// <summary>
    /// Each list entry starts with its own "^", so the joined alternation stays anchored per entry.
    /// Entries are prefixes: "6ES7 517-3FP00-0AB0" matches "^6(?:ES7|AG1|AG2) 517-3FP00-", but text
    /// with a leading space does not.
    /// </summary>
    internal static readonly Regex s_Regex_NoFactor1WorkMemory_If_FWlower3_0 =
      new Regex(string.Join("|", s_NoFactor1WorkMemory_If_FWlower3_0));
    internal static readonly Regex s_Regex_NoConsistentFDownloadRun =
      new Regex(string.Join("|", s_NoConsistentFDownloadRun));
    internal static readonly Regex s_Regex_LimitedConsistentFDownloadRun_FW_3_0 =
      new Regex(string.Join("|", s_LimitedConsistentFDownloadRun_FW_3_0));
    internal static readonly Regex s_Regex_LimitedConsistentFDownloadRun_FW_30_0 =
      new Regex(string.Join("|", s_LimitedConsistentFDownloadRun_FW_30_0));
    internal static readonly Regex s_Regex_ConsistentFDownloadRun_FW_3_0 =
      new Regex(string.Join("|", s_ConsistentFDownloadRun_FW_3_0));


    /// <summary>
    /// Check Faktor1 FDev improvments. Criterion is a specific OrderNr.
    /// </summary>
    /// <param name="fCpu">Object instance of fail-safe control unit.</param>
    /// <returns>Status of detection. Modifcations possible</returns>
    public static bool HasFactor1WorkMemory(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      // criterion: 1200 can't have FactorImprovements 
      //            no type Plus is relevant
      if (!fCpu.TypeInformation.IsPlus)
        return false;

      // The default is true. Any Plus CPU whose order number is in neither list is assumed to
      // support Factor 1 work memory, so a new legacy CPU must be added to a list or it is
      // reported as capable.
      string orderNr = fCpu.OrderNumber;

      // order nr match legacy log?
      if (IsLegacyControllerContextFactor1(orderNr))
        return false;
      // order nr match legacy log with FW criterion?
      if (IsLegacyHardwareControllerByFirmwareContextFactor1(fCpu, orderNr))
        return false;

      // important: fall back (Default is to TRUE)
      return true;
    }

    /// <summary>
    /// Check F-Dev in RUN Improvments. Criterion is a specific OrderNr with FW relevance.
    /// </summary>
    /// <param name="fCpu">Object instance of fail-safe control unit.</param>
    /// <returns>Status of detection.</returns>
    public static bool HasConsistentFDownloadRun_Full(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      // criterion: 1200 can't have FactorImprovements 
      //           no type Plus is relevant
      if (!fCpu.TypeInformation.IsPlus)
      {
        // Non-Plus CPUs are rejected before the order number is read, so classic CPUs never reach
        // the regex lists.
        return false;
      }

      string orderNumber = fCpu.OrderNumber;

      bool disabled = MatchInList(orderNumber, s_Regex_NoConsistentFDownloadRun);
      bool limitedEnabled_V3 = MatchInList(orderNumber, s_Regex_LimitedConsistentFDownloadRun_FW_3_0);
      bool limitedEnabled_V30 = MatchInList(orderNumber, s_Regex_LimitedConsistentFDownloadRun_FW_30_0);
      // Version comparison treats a null FirmwareVersion as lower than any version, so a missing
      // firmware counts as below 3.0 here.
      bool enabledLt3_0 = MatchInList(orderNumber, s_Regex_ConsistentFDownloadRun_FW_3_0) &&
                          fCpu.TypeInformation.FirmwareVersion < new Version(3, 0);

      // A Plus CPU gets the full check only if its order number is in none of the exception lists.
      // The two "limited" lists block it at every firmware version, because those CPUs only ever
      // get the partial variant. The FW_3_0 list blocks it below 3.0 only; for example, 615-4DF10
      // on 2.9 gives false and on 3.0 gives true.
      return !disabled && !limitedEnabled_V3 && !limitedEnabled_V30 && !enabledLt3_0;
    }

    /// <summary>
    /// Check F-Dev in RUN Improvments limited. Criterion is a specific OrderNr with FW relevance.
    /// </summary>
    /// <param name="fCpu">Object instance of fail-safe control unit.</param>
    /// <returns>Status of detection.</returns>
    public static bool HasConsistentFDownloadRun_Partial(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      // criterion: 1200 can't have FactorImprovements 
      //            no type Plus is relevant
      if (!fCpu.TypeInformation.IsPlus)
        return false;

      string orderNr = fCpu.OrderNumber;

      // OrderNr in disabled list: can't have any improvements
      bool disabled = MatchInList(orderNr, s_Regex_NoConsistentFDownloadRun);
      // The disabled list wins even if the same number were added to a limited list.
      if (disabled)
        return false;

      // limited improvements or higher limited improvements depend from FW version
      bool limitedEnabled_V3 = MatchInList(orderNr, s_Regex_LimitedConsistentFDownloadRun_FW_3_0) &&
                                fCpu.TypeInformation.FirmwareVersion >= new Version(3, 0);
      // This threshold is 30.0, not 3.0, so 672-7FC02 on 3.0 still gets false. A null
      // FirmwareVersion never passes either >= check, so it never enables the partial variant.
      bool limitedEnabled_V30 = MatchInList(orderNr, s_Regex_LimitedConsistentFDownloadRun_FW_30_0) &&
                                fCpu.TypeInformation.FirmwareVersion >= new Version(30, 0);

      // The full check rejects every order number in the limited lists. So, apart from the 1200G2
      // rule in FCpuFeatureSet, a CPU gets at most one of the full and the partial download-in-RUN
      // features.
      return limitedEnabled_V3 || limitedEnabled_V30;
    }

    /// <summary>
    /// Method checks if OrderNumber is match c# regex expressions.
    /// </summary>
    /// <param name="orderNumber"> string OrderNumber as regex expression</param>
    /// <param name="expression">Regex to which it needs to match</param>
    /// <returns></returns>
    private static bool MatchInList(string orderNumber, Regex expression)
    {
      // Regex.IsMatch throws ArgumentNullException on a null order number, so each caller requires
      // fCpu.OrderNumber to be set.
      return expression.IsMatch(orderNumber);
    }

    /// <summary>
    /// Method checks if OrderNumber is Legacy Controller Context Factor1.
    /// </summary>
    /// <param name="orderNumber"> string OrderNumber</param>
    /// <returns></returns>
    private static bool IsLegacyControllerContextFactor1(string orderNumber)
    {
      return MatchInList(orderNumber, s_Regex_NoFactor1WorkMemory);
    }

    /// <summary>
    /// Method checks if OrderNumber is Legacy HardwareController By FirmwareContext Factor1.
    /// </summary>
    /// <param name="fCpu">Object instance of fail-safe control unit.</param>
    /// <param name="orderNumber"> string OrderNumber</param>
    /// <returns></returns>
    private static bool IsLegacyHardwareControllerByFirmwareContextFactor1(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu, string orderNumber)
    {
      // FW 2.x of a listed CPU gives true and excludes it. From 3.0 on, the same order number
      // counts as capable. A null FirmwareVersion compares as below 3.0.
      return MatchInList(orderNumber, s_Regex_NoFactor1WorkMemory_If_FWlower3_0) &&
                          fCpu.TypeInformation.FirmwareVersion < new Version(3, 0);
    }
  }
}
