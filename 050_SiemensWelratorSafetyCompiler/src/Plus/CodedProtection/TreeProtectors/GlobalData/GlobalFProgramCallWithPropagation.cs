/*
 * Immutable record of a call that carries only a propagation. It stores the called call context,
 * that context's block context read once at construction, and the index of the propagation
 * expectation in the global context DB.
 */
using System;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {

  // Zur Verwendung im Betriebsartenb?ndel-?ergreifenden globalen Lebenslauf verwendet und zur Bildung von Lebenslaufvariablen der aufgerufenen
  // Kontexte im selben Rootbundle.
  internal class GlobalFProgramCallWithPropagation : IGlobalFProgramCallWithPropagation {

    public GlobalFProgramCallWithPropagation(IGlobalFProgramCallContext calledBlockContext, uint globalContextDbPropagationExpectationIndex) {
      // Checked early because the constructor reads BlockContext from this argument.
      if(calledBlockContext == null) {
        throw new ArgumentNullException("calledBlockContext");
      }
      CalledContext = calledBlockContext;
      // Copied now, so it reflects the BlockContext of the called context at construction time.
      CalledBlockContext = calledBlockContext.BlockContext;
      GlobalContextDbPropagationExpectationIndex = globalContextDbPropagationExpectationIndex;
    }

    public IGlobalFProgramBlockContext CalledBlockContext {
      get;
    }

    public IGlobalFProgramCallContext CalledContext {
      get;
    }

    public uint GlobalContextDbPropagationExpectationIndex {
      get;
    }


  }
}
