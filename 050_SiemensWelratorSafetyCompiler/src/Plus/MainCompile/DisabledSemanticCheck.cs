/*
 * Provides a semantic check service that never reports anything. Each of its five Check and
 * CheckPostCompile overloads returns an empty feedback sequence without reading its arguments, so
 * a caller sees a passed check with no warnings or errors.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
   internal class DisabledSemanticCheck : ISemanticCheckService
   {
      public IEnumerable<IFeedbackEntry> Check(IFRuntimegroup rtg, IPlainTree plainTree)
      {
         return Enumerable.Empty<IFeedbackEntry>();
      }

      public IEnumerable<IFeedbackEntry> Check(IFBlock block, IPlainTree plainTree)
      {
         return Enumerable.Empty<IFeedbackEntry>();
      }

      public IEnumerable<IFeedbackEntry> CheckPostCompile(IFProgram cpu, IEnumerable<IPlainTree> trees)
      {
         return Enumerable.Empty<IFeedbackEntry>();
      }

      /// <summary>
      /// The parameterless post-compile overload also yields nothing, so no deferred feedback can
      /// build up here.
      /// </summary>
      public IEnumerable<IFeedbackEntry> CheckPostCompile()
      {
         return Enumerable.Empty<IFeedbackEntry>();
      }

      public IEnumerable<IFeedbackEntry> Check(IFProgram fProgram, ITreeEnumeration rtgTree)
      {
         return Enumerable.Empty<IFeedbackEntry>();
      }
   }
}
