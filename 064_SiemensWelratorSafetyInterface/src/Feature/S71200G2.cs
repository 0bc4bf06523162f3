/*
 * Translates enum flags into feature-toggle IDs and reports a combination enabled only when all
 * its IDs are enabled in the current feature set.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Safety.Interface.Feature
{
   public static class S71200G2
   {
      private static IEnumerable<(S71200G2Feature, string)> FeatureIds
      {
         get
         {
            yield return (S71200G2Feature.General, "Welrator-Safety-S71200G2-General");
         }
      }

      public static bool IsEnabled(S71200G2Feature feature)
      {
         // A value of 0 matches no ID, so All over the empty list returns true.
         return IdsFrom(feature).All(id => FeatureSet.Current.IsEnabled(id));
      }

      public static string[] IdsFrom(S71200G2Feature feature) => FeatureIds.Where(t => feature.HasFlag(t.Item1)).Select(u => u.Item2).ToArray();
   }

   [System.Flags]
   public enum S71200G2Feature
   {
      General = 1 << 0,
   }
}
