/*
 * Combines a block's three kinds of registered calls into one enumerable sequence of called call
 * contexts. The order is: plain calls first, then the CalledContext of each global-context link,
 * then the CalledContext of each propagation-only call. This combined list is built once in the
 * constructor. The three properties keep the sequences that were passed in.
 * NormalizedArrayElementCount sizes an array by the number of global-context links and never
 * returns less than 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  internal class GlobalFProgramCallContexts : IGlobalFProgramCallContexts {

    private readonly List<IGlobalFProgramCallContext> m_GlobalFProgramCallContexts = new List<IGlobalFProgramCallContext>();


    public GlobalFProgramCallContexts(IEnumerable<IGlobalFProgramCallContext> callsWithoutPropagationAndWithoutGlobalContext, IEnumerable<IGlobalFProgramCallLink> callsWithGlobalContext, IEnumerable<IGlobalFProgramCallWithPropagation> callsWithPropagationsOnly) {
      CallsWithoutPropagationAndWithoutGlobalContext = callsWithoutPropagationAndWithoutGlobalContext;
      CallsWithGlobalContext = callsWithGlobalContext;
      CallsWithPropagationsOnly = callsWithPropagationsOnly;
      // Copying here freezes the combined order at construction. If a source sequence is a live
      // collection that grows later, enumerating this object and reading the property will
      // disagree.
      m_GlobalFProgramCallContexts.AddRange(CallsWithoutPropagationAndWithoutGlobalContext);
      m_GlobalFProgramCallContexts.AddRange(CallsWithGlobalContext.Select(t => t.CalledContext));
      m_GlobalFProgramCallContexts.AddRange(CallsWithPropagationsOnly.Select(t => t.CalledContext));
    }

    public IEnumerator<IGlobalFProgramCallContext> GetEnumerator() {
      return m_GlobalFProgramCallContexts.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public uint NormalizedArrayElementCount {
      get {
        // Count() enumerates CallsWithGlobalContext again on every read.
        uint arrayElementCount = Convert.ToUInt32(CallsWithGlobalContext.Count());
        // For example, no links gives 1 and three links give 3.
        if(arrayElementCount == 0) {
          return 1;
        }
        return arrayElementCount;
      }
    }

    // Reihenfolge entspricht dem Code der F-DB-Ausgabe
    public IEnumerable<IGlobalFProgramCallContext> CallsWithoutPropagationAndWithoutGlobalContext {
      get;
    }

    public IEnumerable<IGlobalFProgramCallLink> CallsWithGlobalContext {
      get;
    }
    public IEnumerable<IGlobalFProgramCallWithPropagation> CallsWithPropagationsOnly {
      get;
    }
  }
}
