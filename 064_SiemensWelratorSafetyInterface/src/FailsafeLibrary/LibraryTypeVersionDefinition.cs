/*
 * Pairs a type GUID with a library version definition and compares both by value, so equal pairs
 * behave as one key in dictionaries and in the equality of LibraryTypeDefinition.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
  /// <summary>
  /// Represents the type and version definition of a libraray element
  /// </summary>
  public class LibraryTypeVersionDefinition
  {
    public Guid TypeGuid { get; private set; }

    public LibraryVersionDefinition VersionDefinition { get; private set; }

    public LibraryTypeVersionDefinition(Guid typeGuid, LibraryVersionDefinition versionDefinition)
    {
      // GetHashCode dereferences the version definition, so null is rejected here.
      if (versionDefinition == null) throw new ArgumentNullException("versionDefinition");

      TypeGuid = typeGuid;
      VersionDefinition = versionDefinition;
    }


    //############################################################################################################
    //Equals
    //--------------------------------------------
    public override bool Equals(object obj)
    {
      var otherTypedefinition = obj as LibraryTypeVersionDefinition;
      // Two instances are equal only for the same type GUID and version definitions that are equal
      // by their own comparison of GUID and version string.
      return otherTypedefinition != null && 
             TypeGuid == otherTypedefinition.TypeGuid &&
             Equals(VersionDefinition, otherTypedefinition.VersionDefinition);
    }

    //############################################################################################################
    //GetHashCode
    //--------------------------------------------
    public override int GetHashCode()
    {
      return TypeGuid.GetHashCode() ^ VersionDefinition.GetHashCode();
    }
  }
}
