/*
 * Values run 1 to 3; the default value 0 names no member.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum
{
    enum AlgorithmVersion
    {
        Version1 = 1,
        Version2 = 2,
        Version2Enhanced = 3
    }
}
