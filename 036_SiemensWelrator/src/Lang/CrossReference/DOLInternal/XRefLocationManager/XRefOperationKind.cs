/*
 * Kinds of recorded change, implicitly numbered None 0, Add 1 and Delete 2.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    public enum XRefOperationKind
    {
        None,
        Add,
        Delete
    }
}
