/*
 * Declares the failsafe comparison entry points: per-CPU results for general settings, password
 * protection and the safety program, and a full comparison driven by compare information.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Persistence;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Backup;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.DOLExternal.KnowHow;
using Siemens.Welrator.PlcLanguages.FBD.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FailsafeCpu;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_General;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Protection;

 namespace Siemens.Welrator.Safety.Interface.FailsafeCompareService 
{
   public interface IFailsafeCompareService
    {
        FailsafeGeneralLeafComparisonResult GetGeneralComparisonResult(IFCpu offlineCpu);
        FailsafeProtectionLeafComparisonResult GetPasswordComparisonResult(IFCpu offlineCpu);
        OnlineCompareState GetSafetyProgramComparisonResult(IFCpu offlineCpu);
        /// <summary>
        /// Generic over the compared type, so information of any TCompare from
        /// ICompareInformationFactory can be passed; it returns nothing, and of the information
        /// object's members, Status and SafetyDetailstext are the settable ones.
        /// </summary>
        void FullCompare<TCompare>(ICompareInformation<TCompare> compareInformation);
    }
}
