/*
 * Describes a printable block parameter by its parameter name only.
 */
namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IFailsafeBlkPrintDescr
    {
        string ParamName { get; }
    }
}
