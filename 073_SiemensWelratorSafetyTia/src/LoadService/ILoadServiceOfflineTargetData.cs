/*
 * Describes the offline target of a load through read-only flags about consistent upload, variable
 * communication, fast commissioning and consistency before download, plus the F CPU and its type
 * information. ResetCaches is the only member that is not a read-only property.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadServiceOfflineTargetData
    {
        void ResetCaches();
        bool ConsistentUploadEnabled { get; }
        bool VariableCommunicationEnabled { get; }
        bool IsFastCommissioningActive { get; }
        bool IsConsistentFastCommissioningActive { get; }
        bool IsInconsistentFastCommissioningActive { get; }
        bool CanFcpuHandleConsistentFastCommissioningDownload { get; }
        bool HasFCpu { get; }
        IFCpu FCpu { get; }
        ITypeInformation CpuTypeInformation { get; }
        bool IsConsistentBeforeDownload { get; }
    }
}
