using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Exceptions
{
  /// <summary>
  /// Exceptions occuring while writing data via <see cref="T:Siemens.Automation.Basics.Store.IDataSink" />.
  /// </summary>
  [Serializable]
  public sealed class WriteDataException : FingerprintException
  {
    internal WriteDataException(string message, bool isDeletedObject = false)
      : this(message, (Exception) null, isDeletedObject)
    {
    }

    internal WriteDataException(string message, Exception innerException, bool isDeletedObject = false)
      : base(message, innerException)
    {
      this.IsDeletedObject = isDeletedObject;
    }

    internal WriteDataException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      string s = info.GetString("IsDeletedObjectProperty");
      // Only the exact text of bool.TrueString counts as true; a missing or empty value reads as
      // false.
      this.IsDeletedObject = !string.IsNullOrEmpty(s) && s == bool.TrueString;
    }

    /// <summary>Determines if the object is deleted</summary>
    public bool IsDeletedObject { get; }

    /// <summary>
    /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with
    /// information about the exception.
    /// </summary>
    /// <param name="info">
    /// The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object
    /// data about the exception being thrown.
    /// </param>
    /// <param name="context">
    /// The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information
    /// about the source or destination.
    /// </param>
    /// <exception cref="T:System.ArgumentNullException">
    /// The <paramref name="info" /> parameter is a null reference (Nothing in Visual Basic).
    /// </exception>
    /// <PermissionSet>
    ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter" />
    ///   <IPermission class="System.Diagnostics.StackTrace, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" TraceLevel="FullAccess" />
    /// </PermissionSet>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException(nameof (info));
      // The flag is stored as text under the same key the deserializing constructor reads, so both
      // must keep that key in step.
      info.AddValue("IsDeletedObjectProperty", this.IsDeletedObject ? (object) bool.TrueString : (object) bool.FalseString);
      base.GetObjectData(info, context);
    }
  }
}
