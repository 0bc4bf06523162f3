using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
  /// <summary>
  /// Identifies a library by its version guid.
  /// </summary>
  [DebuggerDisplay("LibraryId={Guid}")]
  [PublicUse]
  public struct PlcLibraryId : IEquatable<PlcLibraryId>
  {
    /// <summary>
    /// Gets the guid of the library.
    /// </summary>
    public Guid Guid { get; }

    /// <summary>
    /// Gets True if the id is not empty.
    /// </summary>
    public bool IsValid
    {
      // A default-constructed instance also has Guid.Empty, so it reports as not valid, the same
      // as Empty.
      get { return Guid != Guid.Empty; }
    }

    /// <summary>
    /// Gets an empty library id.
    /// </summary>
    public static PlcLibraryId Empty
    {
      get { return new PlcLibraryId(Guid.Empty); }
    }

    /// <summary>
    /// Creates a new instance from a guid.
    /// </summary>
    /// <param name="versionId">The guid of the library version.</param>
    [DebuggerStepThrough]
    public PlcLibraryId(Guid versionId)
    {
      Guid = versionId;
    }

    /// <summary>
    /// Creates a new instance from the string form of a guid.
    /// </summary>
    /// <param name="versionId">The guid of the library version as string.</param>
    [DebuggerStepThrough]
    public PlcLibraryId(string versionId)
    {
      // The string must be in a format Guid accepts; a null string or malformed text throws from
      // the Guid constructor.
      Guid = new Guid(versionId);
    }

    /// <summary>
    /// Tests the equality of library ids.
    /// </summary>
    public bool Equals(PlcLibraryId other)
    {
      // Two ids are equal exactly when their guids are equal, so a copy made from the same guid
      // compares equal.
      return Guid.Equals(other.Guid);
    }

    /// <summary>
    /// Returns if the library ids are equal.
    /// </summary>
    public static bool operator ==(PlcLibraryId x, PlcLibraryId y)
    {
      return x.Equals(y);
    }

    /// <summary>
    /// Returns if the library ids are not equal.
    /// </summary>
    public static bool operator !=(PlcLibraryId x, PlcLibraryId y)
    {
      return !(x == y);
    }

    /// <summary>
    /// Tests the equality with another library id or a guid.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null) { return false; }
      // Passing a PlcLibraryId here goes through the typed Equals.
      if (obj is PlcLibraryId && Equals((PlcLibraryId)obj)) { return true; }
      // A bare Guid also compares equal when it matches. Guid.Equals(PlcLibraryId) does not return
      // true the other way round, so this equality is not symmetric.
      return obj is Guid && Guid == (Guid)obj;
    }

    /// <summary>
    /// Returns the hash code.
    /// </summary>
    public override int GetHashCode()
    {
      // The hash code matches the guid's hash, which keeps it consistent with both the
      // PlcLibraryId and the Guid branches of Equals.
      return Guid.GetHashCode();
    }

    /// <summary>
    /// Converts the library id to its guid.
    /// </summary>
    public static implicit operator Guid(PlcLibraryId versionId)
    {
      return versionId.Guid;
    }

    /// <summary>
    /// Returns the guid as string.
    /// </summary>
    public override string ToString()
    {
      return Guid.ToString();
    }
  }
}
