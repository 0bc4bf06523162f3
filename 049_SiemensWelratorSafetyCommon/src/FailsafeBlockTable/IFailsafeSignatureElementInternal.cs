/*
 * Internal signature element that can reset its offline and online signatures separately.
 */
namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    internal interface IFailsafeSignatureElementInternal : IFailsafeSignatureElement
    {
        void ResetOfflineSignature();

        void ResetOnlineSignature();
    }
}
