/*
 * Provides severity-based trace entry points for BlockInterface code, all marked
 * Conditional("DEBUG"), so the compiler drops every call to them in callers built without the
 * DEBUG symbol. The method bodies write no output. The Info, Debug and Verbose variants only
 * evaluate HasLevel against a per-group level table.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.BlockInterface
{
   [ExcludeFromCodeCoverage]
   internal static class Trace
   {
      enum Level : byte
      {
         Warning = 0,
         Info,
         Debug,
         Verbose,
      }

      /// <summary>
      /// Holds one level per group, indexed by the group's numeric value. Every entry starts as
      /// Warning, the zero value, and a group value of 4 or more indexes past the end and throws.
      /// </summary>
      static readonly Level[] s_Trace = new Level[4];

      static bool HasLevel( TC group, Level level )
      {
         // Example: an entry still at Warning gives true only for Level.Warning; an entry at Debug
         // passes Warning, Info and Debug but not Verbose.
         return s_Trace[(int)group] >= level;
      }

      #region Error

      [Conditional("DEBUG")]
      public static void Error( string output )
      {
      }

      [Conditional("DEBUG")]
      public static void Error( string format, params object[] args )
      {
      }


      #endregion

      #region Warning

      [Conditional("DEBUG")]
      public static void Warning( TC group, string output )
      {
      }

      [Conditional("DEBUG")]
      public static void Warning( TC group, string format, params object[] args )
      {
      }

      #endregion

      #region Info

      [Conditional("DEBUG")]
      public static void Info( TC group, string output )
      {
         HasLevel( group, Level.Info );
      }

      [Conditional("DEBUG")]
      public static void Info( TC group, string format, params object[] args )
      {
         HasLevel( group, Level.Info );
      }

      #endregion

      #region Debug

      [Conditional("DEBUG")]
      public static void Debug( TC group, string output )
      {
         HasLevel( group, Level.Debug );
      }

      [Conditional("DEBUG")]
      public static void Debug( TC group, string format, params object[] args )
      {
         HasLevel( group, Level.Debug );
      }

      #endregion

      #region Verbose

      [Conditional("DEBUG")]
      public static void Verbose( TC group, string output )
      {
         HasLevel( group, Level.Verbose );
      }

      [Conditional("DEBUG")]
      public static void Verbose( TC group, string format, params object[] args )
      {
         HasLevel( group, Level.Verbose );
      }

      #endregion
   }
}
