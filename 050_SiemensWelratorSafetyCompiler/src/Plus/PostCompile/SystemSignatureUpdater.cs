/*
 * After a compile, refreshes the timestamp and signature members in each runtime group's
 * Control1Instance block, then recomputes Fcc compensation and system signatures.
 * UpdateCompileTimeStampIfNeccessary drives the sequence: it snapshots the compensation value and
 * recalculates it. When that value moved, a timestamp is unset or the password changed, it
 * rewrites the block members and recalculates again. It then updates the coded and plain system
 * signatures. One table of member paths and value functions serves both for reading and for
 * writing. Transient signature caches are cleaned up on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Compiler.Plus.PostCompile
{
   internal class SystemSignatureUpdater : ISystemSignatureUpdater
   {
      private readonly IFailsafeSignatureService m_FailsafeSignatureService;
      private readonly IFailsafeDevSetting m_FailsafeDevSetting;

      private readonly IEnumerable<IUpdateFCompileInfo> m_UpdateFCompileInfos;
      /// <summary>
      /// Dotted paths name nested members. The two timestamp members get the compile time's ticks,
      /// and the two signature members get the compile time mixed with the program or runtime group
      /// signature.
      /// </summary>
      private readonly IList<Tuple<string, Func<IFProgram, IFRuntimegroup, long>>> m_MemberToUpdate = new List<Tuple<string, Func<IFProgram, IFRuntimegroup, long>>>
      {
         new Tuple<string, Func<IFProgram, IFRuntimegroup, long>>("F_SYSINFO.F_PROG_DAT", (prog, rtg) => prog.CompileTime.Ticks),
         new Tuple<string, Func<IFProgram, IFRuntimegroup, long>>("F_SYSINFO.F_RTG_DAT", (prog, rtg) => prog.CompileTime.Ticks),
         new Tuple<string, Func<IFProgram, IFRuntimegroup, long>>("dwF_PROG_SIG_DAT_SIG", (prog, rtg) => GetCombinedValue(prog.CompileTime, prog.OverallSignature)),
         new Tuple<string, Func<IFProgram, IFRuntimegroup, long>>("dwF_RTG_SIG_DAT_SIG", (prog, rtg) => GetCombinedValue(prog.CompileTime, rtg.OverallSignature))
      };

      public SystemSignatureUpdater
      (
         IFailsafeSignatureService failsafeSignatureService,
         IFailsafeDevSetting failsafeDevSetting,
         IEnumerable<IUpdateFCompileInfo> updateFCompileInfos
      )
      {
         if (failsafeSignatureService == null) { throw new ArgumentNullException("failsafeSignatureService"); }
         if (failsafeDevSetting == null) { throw new ArgumentNullException("failsafeDevSetting"); }
         if (updateFCompileInfos == null) { throw new ArgumentNullException("updateFCompileInfos"); }

         m_FailsafeSignatureService = failsafeSignatureService;
         m_FailsafeDevSetting = failsafeDevSetting;
         m_UpdateFCompileInfos = updateFCompileInfos;
      }

      private bool SignatureServiceDisabled
      {
         get
         {
            return m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DisableSignatureService);
         }
      }

      /// <summary>
      /// An invalid result skips all recalculation, but cleanup still runs. When
      /// needsFinishOfFSignature is false, only the compensation is recalculated.
      /// </summary>
      public void UpdateCompileTimeStampIfNeccessary(IFCpu cpu, bool isCompileResultValid, bool needsFinishOfFSignature)
      {
         if (isCompileResultValid)
         {
            // The old value must be read before CalculateFccCompensation runs, since the later
            // comparison depends on this snapshot.
            uint oldFccCompensationValue = 0;
            if (needsFinishOfFSignature)
            {
               oldFccCompensationValue = GetFccCompensationValueFromIdb(cpu);
            }

            CalculateFccCompensation(cpu);

            if (needsFinishOfFSignature)
            {
               bool dBIsUpdated = UpdateCompileDataInFctrlIdbsIfFccCompensationValueChanged(cpu, oldFccCompensationValue);

               if (dBIsUpdated)
               {
                  // The blocks were rewritten, recompiled and re-signed, so the compensation is
                  // computed again from their new state before the system signatures are updated.
                  CalculateFccCompensation(cpu);
               }

               UpdateSystemSignatures(cpu);
            }
         }

         CleanupTransientFunctionalSignatureTrees(cpu);
      }

      public void CleanupTransientFunctionalSignatureTrees(IFCpu cpu)
      {
         CreateCodedFunctionalSignature().CleanupCodedCompilerCacheData(cpu);
         CreatePlainFunctionalSignature().CleanupPlainCompilerCacheData(cpu);
      }

      private void CalculateFccCompensation(IFCpu cpu)
      {
         m_FailsafeSignatureService.CalculateFccCompensation(cpu);
      }

      private void UpdateFCompileInfo(IFCpu cpu)
      {
         m_UpdateFCompileInfos.ForEach(
            t => t.Update(cpu));
      }

      private bool UpdateCompileDataInFctrlIdbsIfFccCompensationValueChanged(IFCpu cpu, uint oldFccCompensationValue)
      {
         bool isUpdated = false;

         // Any one of three triggers is enough: the compensation value moved, some member still
         // holds an unset value, or the program password changed.
         if ((GetFccCompensationValueFromIdb(cpu) != oldFccCompensationValue)
             || CheckCompileTimestampsNeedsSupply(cpu)
             || cpu.FProgramSettings.FProgramPasswordChanged)
         {
            isUpdated = BUpdated(cpu);
         }

         // The password flag is reset whether or not an update happened, so one password change
         // causes at most one rewrite.
         cpu.FProgramSettings.FProgramPasswordChanged = false;
         return isUpdated;
      }

      /// <summary>
      /// Returns true only when at least one runtime group exists. With none, only the compile info
      /// is updated and false is returned.
      /// </summary>
      private bool BUpdated(IFCpu cpu)
      {
         UpdateFCompileInfo(cpu);

         bool isUpdated = false;
         foreach (IFRuntimegroup rtg in cpu.FailsafeProgram.Runtimegroups)
         {
            IFBlock idbBlock = rtg.ControlBlocks.Control1Instance;
            foreach (var memberToUpdate in m_MemberToUpdate)
            {
               SetValueInIdb(idbBlock, memberToUpdate.Item1, memberToUpdate.Item2(cpu.FailsafeProgram, rtg));
            }

            idbBlock.Compile();
            CalculateBlockCRC(idbBlock);

            isUpdated = true;
         }
         return isUpdated;
      }

      /// <summary>
      /// Returns true at the first member in any runtime group whose value is 0 or the fixed tick
      /// constant, treating it as never supplied. A missing member throws
      /// InvalidOperationException.
      /// </summary>
      private bool CheckCompileTimestampsNeedsSupply(IFCpu cpu)
      {
         foreach (IFRuntimegroup rtg in cpu.FailsafeProgram.Runtimegroups)
         {
            IFBlock idbBlock = rtg.ControlBlocks.Control1Instance;
            foreach (var memberToUpdate in m_MemberToUpdate)
            {
               long timestampInIdb = GetValueFromIdb(idbBlock, memberToUpdate.Item1);
               if ((timestampInIdb == 0) || (timestampInIdb == 621355968000000000L))
               {
                  return true;
               }
            }
         }

         return false;
      }

      private uint GetFccCompensationValueFromIdb(IFCpu cpu)
      {
         return (cpu.FailsafeProgram.ControlBlocks.FSystemInfoDb.FBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature).Value;
      }

      private void SetValueInIdb(IFBlock idbBlock, string memberName, object value)
      {
         IFDataMember dataMember = GetDataMemberFromIdb(idbBlock, memberName);
         if (dataMember != null)
         {
            dataMember.SetValue(value);
         }
      }

      private long GetValueFromIdb(IFBlock idbBlock, string memberName)
      {
         IFDataMember dataMember = GetDataMemberFromIdb(idbBlock, memberName);

         if (dataMember == null)
         {
            throw new InvalidOperationException("Datamember " + memberName + " not found in " + idbBlock.AbsoluteName);
         }

         return dataMember.GetValue<long>();
      }

      /// <summary>
      /// Walks the dotted path one level at a time. For example, F_SYSINFO.F_PROG_DAT finds
      /// F_SYSINFO among the top-level interface members, then F_PROG_DAT among its children.
      /// Single throws InvalidOperationException when a level has no match or several.
      /// </summary>
      private IFDataMember GetDataMemberFromIdb(IFBlock idbBlock, string memberName)
      {
         IFDataMember dataMember = null;
         IEnumerable<IFDataMember> children = idbBlock.BlockInterface.Children;
         string[] parts = memberName.Split('.');
         for (int i = 0; i < parts.Length; ++i)
         {
            var partName = parts[i];
            dataMember = children.Single(t => t.Name == partName);
            children = dataMember.Children;
         }
         return dataMember;
      }

      /// <summary>
      /// The uint and int operands are promoted to long, so a signature with its top bit set stays
      /// positive. Day of week is shifted by one, so Sunday counts as 1 rather than 0.
      /// </summary>
      private static long GetCombinedValue(DateTime compileTimeStamp, uint signatureValue)
      {
         DateTime t = compileTimeStamp;
         return ((signatureValue)
            ^ t.Year
            ^ t.Month
            ^ t.Day
            ^ ((int)t.DayOfWeek + 1)
            ^ t.Hour
            ^ t.Minute
            ^ t.Second
            ^ DtlConverter.GetNanoSecondsFor(t));
      }

      private void UpdateSystemSignatures(IFCpu cpu)
      {
         CreateCodedFunctionalSignature().UpdateCodedSystemSignature(cpu);
         CreatePlainFunctionalSignature().UpdatePlainSystemSignature(cpu);
      }

      /// <summary>
      /// With the dev setting active, a disabled stub is returned. Otherwise the injected service
      /// is cast, which throws InvalidCastException if it lacks the interface.
      /// </summary>
      private IPlainFunctionalSignatureService CreatePlainFunctionalSignature()
      {
         if (SignatureServiceDisabled)
         {
            return new DisabledPlainFunctionalSignature();
         }
         return (IPlainFunctionalSignatureService)m_FailsafeSignatureService;
      }

      private ICodedFunctionalSignatureService CreateCodedFunctionalSignature()
      {
         if (SignatureServiceDisabled)
         {
            return new DisabledCodedFunctionalSignature();
         }
         return (ICodedFunctionalSignatureService)m_FailsafeSignatureService;
      }

      private void CalculateBlockCRC(IFBlock block)
      {
         m_FailsafeSignatureService.CalculateBlockSignature(block);
      }
   }
}
