using System;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// Provides information about an external reference that is related to a CoreObject which has been referenced by a block.
/// </summary>
public interface IExternalReferenceInfo
{
    /// <summary>
    /// Gets the type of the external reference this refers to.
    /// </summary>
    ExternalReferenceType ReferenceType
    {
        // This value says which kind of external reference is meant. Code should branch on it
        // before interpreting RelatedCoreObject or FullName.
        get;
    }

    /// <summary>
    /// Gets the CoreObject that is being referenced by a block.
    /// </summary>
    Siemens.Automation.ObjectFrame.ICoreObject RelatedCoreObject
    {
        // This is the referenced object itself, as seen from the block. FullName gives the
        // path-qualified name of the reference, so use that when the object alone cannot be told
        // apart.
        get;
    }

    /// <summary>
    /// Gets the full name (i.e. the name including path names) of this reference.
    /// </summary>
    String FullName
    {
        // This name includes the path names, unlike a plain display name. Two references with the
        // same short name can therefore still differ here.
        get;
    }
}
