using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities
{
  // Besides its data the identificator calculation setup offers access to the callable and the related code block,
  // which identify the underlying code context of this identificator calculation.
  interface IIdentificatorCalculationSetup : IEquatable<IIdentificatorCalculationSetup>
  {
    /// <summary>
    /// The identificator type decides which calculator is used and which arguments are read.
    /// </summary>
    SystemElreViatemSignatureIdentificatorType IdentificatorType { get; }

    IOfflineBlockBase RelatedCodeBlock { get; }

    ICallable GetCallable();

    /// <summary>
    /// Asking for an argument id or type the setup does not hold is an error of the caller.
    /// </summary>
    T GetArgument<T>(string argumentId);
  }
}
