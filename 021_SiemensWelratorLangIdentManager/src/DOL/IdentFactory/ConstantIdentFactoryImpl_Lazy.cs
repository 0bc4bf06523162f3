/*
 * Builds the real ConstantIdentFactoryImpl only when CreateConstant or CreateTagConstant is first
 * called, and gets its required services from the supplied delegate at that moment rather than at
 * construction. Both methods pass their arguments unchanged to that one cached instance.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ConstantValueHandlingFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
  internal sealed class ConstantIdentFactoryImpl_Lazy : IConstantIdentFactory
  {
    private readonly Func<IRequiredServicesForConstantCreation> m_GetRequiredServicesFunc;

    private IConstantIdentFactory m_WrappedConstantIdentFactor;
    private IConstantIdentFactory ConstantIdentFactoryImplementation
    {
      // The delegate runs on the first access and the built factory is kept in the field after
      // that. If the delegate returns null, the ConstantIdentFactoryImpl constructor throws
      // ArgumentNullException, nothing is cached, and the next call runs the delegate again.
      get { return m_WrappedConstantIdentFactor ?? (m_WrappedConstantIdentFactor = new ConstantIdentFactoryImpl(m_GetRequiredServicesFunc())); }
    }

    public ConstantIdentFactoryImpl_Lazy(Func<IRequiredServicesForConstantCreation> getRequiredServicesFunc)
    {
      if (getRequiredServicesFunc == null)
      {
        throw new ArgumentNullException("getRequiredServicesFunc");
      }

      m_GetRequiredServicesFunc = getRequiredServicesFunc;
    }

    public IConstant CreateConstant(CrossRefLocation? xref, string name, IInitInfo value, ConstantValueHandlingFormatFlags flags)
    {
      return ConstantIdentFactoryImplementation.CreateConstant(xref, name, value, flags);
    }

    public IConstant CreateTagConstant(CrossRefLocation? xrefLocation, IIMConstant tag)
    {
      return ConstantIdentFactoryImplementation.CreateTagConstant(xrefLocation, tag);
    }
  }
}
