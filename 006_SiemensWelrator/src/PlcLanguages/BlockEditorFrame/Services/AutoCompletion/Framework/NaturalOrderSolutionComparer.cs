/*
 * Orders completion entries first by sort position and then by sort name, using a natural-order
 * string comparison bound to the culture current when the type is initialised. One shared instance
 * is created on first use.
 */
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics.Collections;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal class NaturalOrderSolutionComparer : IComparer<ISolution>
   {
      private static NaturalOrderSolutionComparer s_Instance;
      private static readonly IComparer<string> s_NaturalStringComparer;

      public static NaturalOrderSolutionComparer Instance
      {
         get
         {
            if (s_Instance == null)
            {
               s_Instance = new NaturalOrderSolutionComparer();
            }
            return s_Instance;
         }
      }

      static NaturalOrderSolutionComparer
         ()
      { s_NaturalStringComparer = new NaturalOrderStringComparer(CultureInfo.CurrentCulture);
      }

      private NaturalOrderSolutionComparer()
      {}
      /// <summary>
      /// Nulls sort first at both levels: a null solution precedes any solution, and a null sort
      /// name precedes any name within the same position.
      /// </summary>
      public int Compare(ISolution x, ISolution y)
      { if (x == null && y == null)
         { return 0; }
         if (x == null)
         { return -1; }
         if (y == null)
         { return 1; }
         // SortPosition is compared as an enum value, so lower values come first whatever the
         // names are.
         if (x.SortPosition < y.SortPosition)
         { return -1; }
         if (x.SortPosition > y.SortPosition)
         { return 1; }
         if (x.SortName == null && y.SortName == null)
         { return 0; }
         if (x.SortName == null)
         { return -1; }
         if (y.SortName == null)
         { return 1; }
         return s_NaturalStringComparer.Compare(x.SortName, y.SortName);
      }
   }

}
