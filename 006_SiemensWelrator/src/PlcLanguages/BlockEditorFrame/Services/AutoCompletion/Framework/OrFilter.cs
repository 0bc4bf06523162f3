/*
 * Wraps a list of completion filters as a logical disjunction and converts it into the browsing
 * library's Or filter, converting each operand first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   
   internal class OrFilter : OperatorFilter
   { private readonly IList<AutoCompletionFilter> m_Filters;

      internal OrFilter(IList<AutoCompletionFilter> filters)
      { m_Filters = filters; }
      public override OperatorFilterType OperatorType
      { get { return OperatorFilterType.Or; } }
      public override IEnumerable<AutoCompletionFilter> Operands
      { get { return m_Filters; } }
      protected override IBrowsingFilter ToBrowsingFilterInternal()
      {
         // Each operand is converted before validation, so fewer than two results, or any operand
         // that converts to null, throws.
         IBrowsingFilter[] filters = m_Filters.Select(filter => filter.ToBrowsingFilter()).ToArray();

         // For example, an Or over a single filter throws rather than reducing to that filter.
         if (filters.Length < 2)
         { throw new InvalidOperationException("Operation 'Or' must have at least 2 operands."); }

         if (filters.Contains(null))
         { throw new InvalidOperationException("Operation 'Or' must not be called with list of filters containing a null element."); }

         return new Siemens.Automation.Basics.Browsing.OrFilter(filters);
      }
   }

}
