/*
 * Records a parameter's Section and its index within that section.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IAdditionalParameterInfo
    {
        Section OriginalSection { get; }
        int OriginalSectionIndex { get; }
    }
}
