/*
 * Exposes, as ExectutedOperations, the IXRefOperation entries that a symbol-keyed change carried
 * out.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    public interface IXRefOperationResult
    {
        IEnumerable<IXRefOperation> ExectutedOperations { get; }
    }
}
