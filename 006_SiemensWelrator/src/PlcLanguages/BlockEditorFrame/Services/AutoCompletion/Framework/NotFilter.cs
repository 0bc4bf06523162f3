/*
 * Wraps a single completion filter as a logical negation and converts it into the browsing
 * library's Not filter.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   
   internal class NotFilter : OperatorFilter
   { private readonly AutoCompletionFilter m_Filter;

      internal NotFilter(AutoCompletionFilter filter)
      { m_Filter = filter; }
      public override OperatorFilterType OperatorType
      { get { return OperatorFilterType.Not; } }
      /// <summary>
      /// Exposed as a one-item sequence so the base class can hash, compare and serialize it like
      /// the list-based operators.
      /// </summary>
      public override IEnumerable<AutoCompletionFilter> Operands
      { get { yield return m_Filter; } }
      protected override IBrowsingFilter ToBrowsingFilterInternal()
      {
         IBrowsingFilter filter = m_Filter.ToBrowsingFilter();

         // A null conversion result cannot be negated and throws.
         if (filter == null)
         { throw new InvalidOperationException("Operation 'Not' must not be called on a null element."); }

         return new Siemens.Automation.Basics.Browsing.NotFilter(filter);
      }
   }

}
