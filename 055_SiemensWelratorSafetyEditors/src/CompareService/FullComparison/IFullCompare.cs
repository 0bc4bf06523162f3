/*
 * Contravariant contract that compares two values of one type into a FullCompareResult.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    internal interface IFullCompare<in TCompare>
    {
        FullCompareResult Compare(TCompare left, TCompare right);
    }
}
