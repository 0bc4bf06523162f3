/*
 * Fallback structure item state that always reports consistent and compiled; reading
 * IsFeatureEnabled throws NotSupportedException.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Welrator.Lang.IPI.DOLExternal;
    using System;

    internal class DefaultStructureItemState : IStructureItemState
    {
        bool IStructureItemState.IsConsistentAndCompiled()
        {
            return true;
        }

        bool IStructureItemState.IsFeatureEnabled
        {
            get
            {
                throw new NotSupportedException("This property is not supported anymore");
            }
        }
    }
}
