/*
 * Exposes, as ExectutedOperations, the operations that a cross-reference change carried out.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    public interface IIdentCompatibleXRefOperationResult
    {
        IEnumerable<IIdentCompatibleXRefOperation> ExectutedOperations { get; }
    }
}
