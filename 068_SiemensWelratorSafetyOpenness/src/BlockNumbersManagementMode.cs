/*
 * Two-member enum; its default value 0 is FSystemManaged.
 */
namespace Siemens.Welrator.Safety.Openness
{
    public enum BlockNumbersManagementMode
    {
        FSystemManaged = 0,
        FixedRange = 1
    }
}
