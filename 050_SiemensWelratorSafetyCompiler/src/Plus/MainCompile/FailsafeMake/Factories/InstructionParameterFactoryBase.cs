/*
 * Builds instruction parameters from parameter info by finding a template for the parameter's
 * virtual name and letting that template create the parameter. TryBuildParameter calls
 * TryGetTemplate, which looks in a per-instance cache keyed by virtual name and, on a miss, asks
 * the derived class's TryBuildTemplate. A newly built template is cached only when the parameter
 * has an interface member, so other names are rebuilt on every call.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
  internal abstract class InstructionParameterFactoryBase<TParameter> :
    IInstructionParameterFactory
      where TParameter : class, IInstructionParameter
  {
    #region internal and public methods

    public bool TryBuildParameter(IParameterInfo parameterInfo, out IInstructionParameter instructionParameter)
    {
      if(parameterInfo == null) {
        throw new ArgumentNullException("parameterInfo");
      }

      // The out value must be set before returning, and it stays null when no template is found,
      // which makes the result false.
      instructionParameter = null;
      IParameterTemplate<TParameter> template;
      if(TryGetTemplate(parameterInfo, out template)) {
        instructionParameter = template.BuildParameter(parameterInfo);
      }

      // A template whose BuildParameter returns null also gives false.
      return instructionParameter != null;
    }

    /// <summary>
    /// By default no expander is offered; derived factories may override this.
    /// </summary>
    public virtual bool TryGetInstructionParameterExpander(out IInstructionParameterExpand parameterExpand)
    {
      parameterExpand = null;
      return false;
    }

    #endregion

    #region private methods

    private bool TryGetTemplate(IParameterInfo parameterInfo, out IParameterTemplate<TParameter> template)
    {
      if(!m_Templates.TryGetValue(parameterInfo.VirtualName, out template)) {
        TryBuildTemplate(parameterInfo.VirtualName, out template); 
        // Caching is limited to interface-member parameters, and a failed build for such a name is
        // cached as well.
        if(parameterInfo.HasInterfaceMember) {
          RegisterTemplate(parameterInfo.VirtualName, template);
        }
      }

      return template != null;
    }

    private void RegisterTemplate(string nameToRegister, IParameterTemplate<TParameter> template)
    {
      // A null template skips the name check and is still stored, so later lookups for that name
      // find null and return false without calling TryBuildTemplate again.
      if(template != null && nameToRegister != template.MacroInterfaceDatamemberName) {
        throw new InvalidOperationException("names don't match " + nameToRegister + " != " + template.MacroInterfaceDatamemberName);
      }

      // Add is reached only after a failed lookup for the same key, so it does not meet a
      // duplicate name.
      m_Templates.Add(nameToRegister, template);
    }

    protected abstract bool TryBuildTemplate(string parameterVirtualName, out IParameterTemplate<TParameter> template);

    #endregion

    #region data

    private readonly IDictionary<string, IParameterTemplate<TParameter>> m_Templates = new Dictionary<string, IParameterTemplate<TParameter>>();

    #endregion
  }
}
