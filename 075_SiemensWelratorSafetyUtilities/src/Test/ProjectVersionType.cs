/*
 * Lists the program versions a test project can be created with, as TestProjectType records.
 */
namespace Siemens.Welrator.Safety.Utilities.Test
{
    public enum ProjectVersionType
    {
        TiaV13Sp1,
        TiaV14,
        TiaV14Sp1,
        TiaV15,
        TiaV15Sp1,
        TiaV16,
        TiaV17,
        TiaV18,
        TiaV18Up1,
        TiaV19,
        TiaV20
    }
}
