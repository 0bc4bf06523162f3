using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Provides access to the calculation of the functional signatures of the coded program.
  /// </summary>
  internal interface ICodedFunctionalSignature : IDisposable
  {
    /// <summary>
    /// Returns whether calculation over the coded tree succeeded.
    /// </summary>
    bool CalculateFunctionalSignatures(ICodedTree codedTree);
    /// <summary>
    /// System signatures are computed per CPU after the per-tree signatures.
    /// </summary>
    void CalculateSystemSignatures(IFCpu fCpu);
    void UpdateCodedSystemSignature(IFCpu cpu);
    /// <summary>
    /// Hardware signature of one module, taken from its cover instance data block.
    /// </summary>
    uint CalculateModuleFunctionalHardwareSignature(IFInstanceDataBlock coverIdb);
    IDictionary<IFBlock, uint> CalculateAllModuleFunctionalHardwareSignatures(IFCpu cpu);
  }
}
