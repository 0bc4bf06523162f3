/*
 * A single license that can be granted, reporting its grant state and licensing result.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    public interface ILicense
    {
        bool IsGranted { get; }

        LicensingResult LicensingResult { get; }

        void GrantLicense(bool isOpennessMode);
    }
}
