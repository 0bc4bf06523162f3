/*
 * Wraps a list of completion filters as a logical conjunction and converts it into the browsing
 * library's And filter, converting each operand first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   
   internal class AndFilter : OperatorFilter
   { private readonly IList<AutoCompletionFilter> m_Filters;

      internal AndFilter(IList<AutoCompletionFilter> filters)
      { m_Filters = filters; }
      public override OperatorFilterType OperatorType
      { get { return OperatorFilterType.And; } }
      public override IEnumerable<AutoCompletionFilter> Operands
      { get { return m_Filters; } }
      protected override IBrowsingFilter ToBrowsingFilterInternal()
      {
         // Every operand is converted before validation, so both checks below apply to the
         // converted results rather than to the completion filters themselves.
         IBrowsingFilter[] filters = m_Filters.Select(filter => filter.ToBrowsingFilter()).ToArray();

         // An empty or single-operand list throws here; for example, two operands pass but one
         // does not.
         if (filters.Length < 2)
         { throw new InvalidOperationException("Operation 'And' must have at least 2 operands."); }

         if (filters.Contains(null))
         { throw new InvalidOperationException("Operation 'And' must not be called with list of filters containing a null element."); }

         return new Siemens.Automation.Basics.Browsing.AndFilter(filters);
      }
   }

}
