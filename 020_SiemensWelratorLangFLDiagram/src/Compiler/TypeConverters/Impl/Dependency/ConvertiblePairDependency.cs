/*
 * Holds the two collaborators a convertible pair needs, the ident info and the ident factory
 * extensions; the constructor rejects null for either, and the private setters keep both fixed
 * after construction.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency
{
  internal class ConvertiblePairDependency : IConvertiblePairDependency
  {
    public ConvertiblePairDependency(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryExtensions)
    {
      if (identInfo == null) throw new ArgumentNullException("identInfo");
      if (identFactoryExtensions == null) throw new ArgumentNullException("identFactoryExtensions");
      this.IdentInfo = identInfo;
      this.IdentFactoryExtensions = identFactoryExtensions;
    }

    public IIdentInfo IdentInfo { get; private set; }
    public IIdentFactoryExtensions IdentFactoryExtensions { get; private set; }
  }
}
