/*
 * Enum with a single value, IN, which equals 0 and is the default.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public enum TypeType
    {
        IN
    }
}
