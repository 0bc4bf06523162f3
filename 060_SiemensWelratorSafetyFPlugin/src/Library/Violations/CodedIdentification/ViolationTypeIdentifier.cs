/*
 * Identifies a violation database by violation type and safety system version, with value equality
 * on both properties; == is not overloaded and still compares references.
 */
using System;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
   internal class ViolationTypeIdentifier : IEquatable<ViolationTypeIdentifier>
   {
      public ViolationType ViolationType { get; }
      public int SafetySystemVersion { get; }

      public ViolationTypeIdentifier(ViolationType violationType, int safetySystemVersion)
      {
         ViolationType = violationType;
         SafetySystemVersion = safetySystemVersion;
      }

      public bool Equals(ViolationTypeIdentifier other)
      {
         // A null argument, or one that is not a ViolationTypeIdentifier when reached through
         // Equals(object), yields false.
         if (other != null)
            if (other.ViolationType.Equals(ViolationType))
               return other.SafetySystemVersion.Equals(SafetySystemVersion);

         return false;
      }

      public override bool Equals(object obj)
      {
         return Equals(obj as ViolationTypeIdentifier);
      }

      public override int GetHashCode()
      {
         // XOR of the two hashes: if the enum's underlying values are ints, type value 1 with
         // version 2 and type value 2 with version 1 both hash to 3.
         return ViolationType.GetHashCode() ^ SafetySystemVersion.GetHashCode();
      }

      public override string ToString()
      {
         return $"Type:{ViolationType}, SafetySystemId:{SafetySystemVersion}";
      }
   }
}
