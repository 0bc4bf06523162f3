/*
 * Describes a failsafe library element by its display name, the library version it belongs to and
 * its own type and version identity, with value equality over all three. The constructor builds
 * the nested type-version definition itself from the type GUID, the version GUID and the version
 * string, so each instance gets its own new nested object.
 */
using System;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
  /// <summary>
  /// Represents an element of the failsafe library folder
  /// </summary>
  public class  LibraryTypeDefinition
  {
    public LibraryTypeDefinition(string displayName, LibraryVersionDefinition libraryDefinition, Guid typeGuid, Guid versionGuid, string version)
    {
      // Only the three reference arguments are checked; the two GUIDs are value types and are not
      // validated.
      if (displayName == null) throw new ArgumentNullException("displayName");
      if (libraryDefinition == null) throw new ArgumentNullException("libraryDefinition");
      if (version == null) throw new ArgumentNullException("version");

      DisplayName = displayName;
      LibraryDefinition = libraryDefinition;
      TypeVersionDefinition = new LibraryTypeVersionDefinition(typeGuid, new LibraryVersionDefinition(versionGuid, version));
    }

    //############################################################################################################
    //displayName
    //--------------------------------------------
    public string DisplayName { get; private set; }

    //############################################################################################################
    //TypeVersionDefinition
    //--------------------------------------------
    public LibraryTypeVersionDefinition TypeVersionDefinition { get; private set; }

    //############################################################################################################
    //LibraryDefinition
    //--------------------------------------------
    public LibraryVersionDefinition LibraryDefinition { get; private set; }

    //############################################################################################################
    //ToString
    //--------------------------------------------
    public override string ToString()
    {
      // Example: display name Foo with version 1.0 gives Foo 1.0.
      return DisplayName + " " + TypeVersionDefinition.VersionDefinition.Version;
    }

    //############################################################################################################
    //Equals
    //--------------------------------------------
    public override bool Equals(object obj)
    {
      var otherLibraryTypeDefinition = obj as LibraryTypeDefinition;
      // The nested definitions are compared with the static object.Equals, which handles null
      // references and otherwise calls their overridden Equals. The display name comparison is
      // ordinal and case-sensitive.
      return
         otherLibraryTypeDefinition != null && 
         DisplayName == otherLibraryTypeDefinition.DisplayName &&
         Equals(LibraryDefinition, otherLibraryTypeDefinition.LibraryDefinition) &&
         Equals(TypeVersionDefinition, otherLibraryTypeDefinition.TypeVersionDefinition);
    }

    //############################################################################################################
    //GetHashCode
    //--------------------------------------------
    public override int GetHashCode()
    {
      // XOR of the three hashes keeps equal instances hashing alike, because Equals compares
      // exactly these three parts.
      return DisplayName.GetHashCode() ^ LibraryDefinition.GetHashCode() ^ TypeVersionDefinition.GetHashCode();
    }
  }
}
