/*
 * Declares an empty public class with only its default constructor.
 */
namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class FailsafeCodedDriverValuesDataBlock
    {
    }
}
