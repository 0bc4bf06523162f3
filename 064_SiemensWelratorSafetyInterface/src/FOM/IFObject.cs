using System;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Base contract for all failsafe objects; it is signed at every version.
  /// </summary>
  [DigitalSignValidRange]
  public interface IFObject : IEquatable<IFObject>, INotifyPropertyChanged, IRelatedFObjects
  {
    /// <summary>
    /// Gets the object id.
    /// </summary>
    /// <value>The object id.</value>
    ObjectId Id { get; }

    /// <summary>
    /// Gets the type id.
    /// </summary>
    /// <value>The type id.</value>
    TypeId TypeId { get; }

    /// <summary>
    /// Identifies this instance, separate from the persistent Id.
    /// </summary>
    long InstanceId { get; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [KeyClassified(ProtectionCategory.Object)]
    string Name { get; set; }

    /// <summary>
    /// Code should check this before using the object, since the ObjectInvalidated event shows an
    /// object can become invalid.
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is register allowed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is register allowed; otherwise, <c>false</c>.
    /// </value>
    [KeyClassified(ProtectionCategory.Link)]
    bool IsRegisterAllowed { get; }

    /// <summary>
    /// Gets a value indicating whether the object is deleting, i.e. in the process of being actively deleted.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is deleting; otherwise, <c>false</c>.
    /// </value>
    bool IsDeleting { get; }

    /// <summary>
    /// Gets a value indicating whether the object has been deleted, i.e. is in deleted state, not necessarily in the process of deletion.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is deleted; otherwise, <c>false</c>.
    /// </value>
    bool IsDeleted { get; }

    /// <summary>
    /// When true, callers should not change the object.
    /// </summary>
    bool IsReadOnly { get; }

    void Delete();

    bool IsInLibraryPersistence { get; }

    bool IsInReadOnlyPersistence { get; }

    event EventHandler ObjectDisposed;

    event EventHandler ObjectInvalidated;

    /// <summary>
    /// Gets the core object encapsulated by this instance.
    /// </summary>
    ICoreObject ExtractEncapsulatedCoreObject();

    /// <summary>
    /// Gets the factory for failsafe objects.
    /// </summary>
    IFailsafeObjectFactory FailsafeObjectFactory { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is 'Failsafe'.
    /// </summary>
    /// <value><c>true</c> if this instance is 'Failsafe'; otherwise, <c>false</c>.</value>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    bool IsFailsafe { get; set; }

    /// <summary>
    /// HasFailsafeIntent, IsFailsafe and IsFailsafeCompliant are three separate flags, and each one
    /// can be set on its own.
    /// </summary>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
     bool HasFailsafeIntent { get; set; }
     
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    bool IsFailsafeCompliant { get; set; }

    /// <summary>
    /// Part of the digital signature only from version 1_01_00 onward.
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_01_00)]
    bool IsNotUserCompareRelevant { get; set; }
    
    /// <summary>
    /// Part of the digital signature only from version 1_01_04 onward.
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_01_04)]
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    string SubType { get; set; }

    /// <summary>
    /// Returns the supplement of the requested type; the class constraint lets the result be null.
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_01_04)]
    TSupplement GetSupplement<TSupplement>() where TSupplement : class, IFSupplementObject;
  }
}
