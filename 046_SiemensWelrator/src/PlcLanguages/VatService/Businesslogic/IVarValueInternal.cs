/*
 * Internal side of a table value: an int identity, its storage, a constant, and debug values
 * linked to jobs, with single-shot variants of several operations. Jobs are joined with AttachJob
 * and left with DetachVarJob or DetachDebugJobValue. Two members pair setting the checked-for-job
 * flag with adding the value to, or removing it from, a value list.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
	internal interface IVarValueInternal : IVarValue
	{
        /// <summary>
        /// Int identity of the value; the table's WasChangedByCheckAndAdapt takes the same type.
        /// </summary>
        int UId { get; }
		IVarValueStorage Storage { get; }

        // IVarValue
        bool HasChangeCounterChanged { get; }
        AppendJobResult AppendJobResult { get; set; }
        DebugValueJobFlags FlagsSingleShot { get; }
        CrossRefLocation? XRefLocation { get; }
        bool IsInSingleShotJob { get;}
		
		void StoreCollision();
		IConstant Constant { get; }
		void ClearContent();
        void UpdateOnMnemonicChange();
		void UpdateOnAddressChange();
        void UpdateBL(string attribute);
        bool SetDebugValue(IDebugValue value);
        bool SetDebugValueSingleShot(IDebugValue value);
        string GetMonitorValueDisplayString();
        void UpdateFormat();
        void UpdateOnOnlineOfflineCompareStateChange();
        void SetIsSingleShotResultAvailable(bool isAvailable);

        void RemoveDebugValueSingleShot();
        bool DetachDebugJobValue();
        void DeleteConstIdent();
        /// <summary>
        /// All three flags are optional and default to false, so DetachVarJob() is the same call as
        /// DetachVarJob(false, false, false).
        /// </summary>
        bool DetachVarJob(bool jobValue = false, bool singleShot = false, bool ignoreCheckedProperty = false);
        void SetCheckedForJobToTrueAndAddValueToList();
        void AttachJob(IVarJobBase value);
        IDebugValue GetCopyOfDebugUserValue();
        void RemoveJobValue();
        void SetCheckedForJobToFalseAndRemoveValueFromList();
        void SetConstantWithoutParsing(IConstant constant);
        void UserValueToJobValue();
        void UserValueToJobValueSingleShot();
        void SetCheckedFlagsToTrueForForceValue();
        IDebugValue GetDebugJobValueSingleShot();
        void CreateJobValue();
        void Dispose();
    }
}
