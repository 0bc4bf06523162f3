/*
 * Pairs a violation text with the action that resolves it; the action is mandatory and checked at
 * construction, while the text is stored as given, even null.
 */
using System;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature
{
   internal class BSignatureViolation : IBSignatureViolation
   {
      private readonly Action m_ResolveAction;

      public BSignatureViolation(string violation, Action resolveAction)
      {
         if (resolveAction == null) throw new ArgumentNullException( "resolveAction" );

         Violation = violation;
         m_ResolveAction = resolveAction;
      }

      #region IBSignatureViolation Members

      public string Violation { get; }

      public void ResolveViolation()
      {
         // Runs the stored action each time this is called.
         m_ResolveAction.Invoke();
      }

      #endregion
   }
}
