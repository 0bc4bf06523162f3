/*
 * Orders software types by name with a culture-sensitive, case-sensitive comparison under the
 * current culture.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Utilities
{
    internal sealed class OperandSoftwareTypeComparer : IComparer<ISplSwType>
    {
        public int Compare(ISplSwType x, ISplSwType y)
        {
            // Types with equal names compare as 0, so their relative order is left to the sorting
            // algorithm.
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }
    }
}
