using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
   /// <summary>
   /// Defines the version of the macro safety system, the version ist set by options handling.
   /// If this version changed macro code has to be generated.
   /// </summary>
   public struct MacroSafetySystemVersion : IComparable<MacroSafetySystemVersion>, IEquatable<MacroSafetySystemVersion>
   {
      /// <summary>
      /// Private constructur, use MacroSafateyVersion(String ) instead
      /// </summary>
      private MacroSafetySystemVersion(int major, int minor)
      {
         // Negative parts are rejected, so no instance built here can lie below Minimum, which is
         // 0.0.
         if (major < 0)
         {
            throw new ArgumentOutOfRangeException("major");
         }
         if (minor < 0)
         {
            throw new ArgumentOutOfRangeException("minor");
         }
         MajorVersion = major;
         MinorVersion = minor;
      }

      /// <summary>
      /// Creates a safety system version from a string. A version string may contain:
      /// - A combination of "V" + Major + "." + Minor. The Major version must be an Integer > 0. e.g: "V1.0" or "V23.457"
      /// - The constant Minumum. This constant is always translated to the minimum Version.
      /// - The constant Infinity. This constant is always translated to the maximum Version.
      /// </summary>
      /// <param name="version">The version string</param>
      public MacroSafetySystemVersion(string version)
      {
         if (version == null)
         {
            throw new ArgumentNullException("version");
         }
         MacroSafetySystemVersion fixedVersion;
         // Fixed names are looked up first and case-insensitively, so "minimum" or "INFINITY" are
         // accepted even though they do not match the version pattern.
         if (s_FixedNames.TryGetValue(version, out fixedVersion))
         {
            MajorVersion = fixedVersion.MajorVersion;
            MinorVersion = fixedVersion.MinorVersion;
         }
         else
         {
            // The pattern allows no sign, spaces or leading zero in the major part, so a parsed
            // major is always at least 1 and stays above Minimum.
            var match = s_VersionRegex.Match(version);
            if (!match.Success)
            {
               throw new ArgumentOutOfRangeException("Parameter version '" + version + "' does not SSV version pattern.");
            }
            // The pattern does not limit the number of digits, so a part above Int32.MaxValue
            // makes int.Parse throw OverflowException. Leading zeros in the minor part are
            // dropped, so "V1.05" equals "V1.5".
            MajorVersion = int.Parse(match.Groups["MajorVersion"].Value);
            MinorVersion = int.Parse(match.Groups["MinorVersion"].Value);
         }
      }

      /// <summary>
      /// Major Version, identify target safety system version
      /// </summary>
      public int MajorVersion { get; }

      /// <summary>
      /// Minor Version used to identify differences in code generation
      /// </summary>
      public int MinorVersion { get; }

      /// <summary>
      /// Compares two version.
      /// </summary>
      /// <param name="other">Other version to be compared to this version. V = MyMajorVersion.MyMinorVersion.</param>
      /// <returns> Less than zero if the other version is greater than this version.
      /// Zero if the other version equals this version.
      /// Greter than zero if the other version is less than this version</returns>
      public int CompareTo(MacroSafetySystemVersion other)
      {

         // Major decides first and minor only breaks ties, so V2.0 is above V1.99.
         var majorComparison = MajorVersion.CompareTo(other.MajorVersion);
         var minorComparison = MinorVersion.CompareTo(other.MinorVersion);
         if (majorComparison == 0)
         {
            return minorComparison;
         }
         return majorComparison;
      }
      public bool Equals(MacroSafetySystemVersion other)
      {
         return (this.MajorVersion == other.MajorVersion) && (this.MinorVersion == other.MinorVersion);
      }

      public override bool Equals(object obj)
      {
         return ((obj is MacroSafetySystemVersion) && this.Equals((MacroSafetySystemVersion)obj));
      }

      public override int GetHashCode()
      {
         // Large parts such as Infinity's can wrap in the default unchecked context, but equal
         // versions still give equal hashes.
         return (MajorVersion * 341) + (MinorVersion * 75141);
      }

      public override string ToString()
      {
         string name;
         // Both fixed versions print by name, and the string constructor reads that name back. A
         // parsed "V2147483647.2147483647" equals Infinity and also prints as "Infinity".
         if (s_FixedNamesInverse.TryGetValue(this, out name))
         {
            return name;
         }
         else
         {
            return String.Format("V{0}.{1}", MajorVersion, MinorVersion);
         }
      }

      /// <summary>
      /// Each access parses the name again. default(MacroSafetySystemVersion) is also 0.0 and so
      /// equals Minimum.
      /// </summary>
      public static MacroSafetySystemVersion Minimum
      {
         get { return new MacroSafetySystemVersion("Minimum"); }
      }
      public static MacroSafetySystemVersion Infinity
      {
         get { return new MacroSafetySystemVersion("Infinity"); }
      }

      public static bool operator ==(MacroSafetySystemVersion v1, MacroSafetySystemVersion v2)
      {
         return v1.Equals(v2);
      }
      public static bool operator !=(MacroSafetySystemVersion v1, MacroSafetySystemVersion v2)
      {
         return !v1.Equals(v2);
      }

      private static readonly Regex s_VersionRegex =
         new Regex(@"^V(?<MajorVersion>[1-9][0-9]*)\.(?<MinorVersion>[0-9]+)$");

      /// <summary>
      /// This must stay declared above s_FixedNamesInverse because static initializers run in
      /// textual order. Entries use the int constructor, since the string constructor would read
      /// this dictionary while it is still null.
      /// </summary>
      private static readonly Dictionary<string, MacroSafetySystemVersion> s_FixedNames
         = new Dictionary<string, MacroSafetySystemVersion>(StringComparer.OrdinalIgnoreCase)
         {
            { "Minimum", new MacroSafetySystemVersion(0, 0)},
            { "Infinity", new MacroSafetySystemVersion(Int32.MaxValue, Int32.MaxValue)},
         };

      /// <summary>
      /// ToDictionary throws on a duplicate key, so two names for the same version would make the
      /// type initializer fail.
      /// </summary>
      private static readonly Dictionary<MacroSafetySystemVersion, string> s_FixedNamesInverse
         = s_FixedNames.ToDictionary(pair => pair.Value, pair => pair.Key);
   }
}
