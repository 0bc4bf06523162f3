/*
 * Gives the caller count and enumerates the main safety callers as core objects.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeMultiCalls
   {
      int CallerCount { get; }
      IEnumerable<ICoreObject> GetMainSafetyCallers { get; }
   }
}
