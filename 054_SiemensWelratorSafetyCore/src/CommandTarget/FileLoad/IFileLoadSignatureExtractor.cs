/*
 * Try-pattern contract for reading the FCC configuration signature and the collective failsafe
 * signature of an F-CPU as uints.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.FileLoad
{
    using Siemens.Welrator.Safety.Interface.FOM;

    internal interface IFileLoadSignatureExtractor
    {
        bool TryGetFccConfigSoftware(IFCpu fCpu, out uint fccConfigSoftware);

        bool TryGetCollectiveFSignature(IFCpu fCpu, out uint collectiveFSignature);
    }
}
