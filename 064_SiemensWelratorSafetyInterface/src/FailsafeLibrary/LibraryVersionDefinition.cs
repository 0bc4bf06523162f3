/*
 * Holds the GUID and version string of a library element, with value equality on both.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
  /// <summary>
  /// Represents the version definition of a libraray element
  /// </summary>
   public class LibraryVersionDefinition
   {
     public Guid Guid { get; private set; }
     public string Version { get; private set; }
     public LibraryVersionDefinition(Guid guid, string version)
     {
       // Only the string is checked, because GetHashCode dereferences it.
       if (version == null) throw new ArgumentNullException("version");

       Guid = guid;
       Version = version;
     }

     //############################################################################################################
     //Equals
     //--------------------------------------------
     public override bool Equals(object obj)
     {
       var otherVersionDefinition = obj as LibraryVersionDefinition;
       // Version strings are compared ordinally and case-sensitively, so 1.0 and 1.00 are
       // different versions even with the same GUID.
       return
        otherVersionDefinition != null && Version == otherVersionDefinition.Version &&  Guid == otherVersionDefinition.Guid;
     }

     //############################################################################################################
     //GetHashCode
     //--------------------------------------------
     public override int GetHashCode()
     {
       // Combines both hashes with XOR, consistent with Equals using the same two fields.
       return Guid.GetHashCode() ^ Version.GetHashCode();
     }
  }
}
