/*
 * Supplies templates for uncoded interface parameters, working only from the parameter's virtual
 * name. A name matching the label pattern becomes a string template in the static section with
 * index 1 and IEC interface type. Otherwise the uncoded-variable pattern splits the name into data
 * type, section and section index. Special creators get the first chance to build from these
 * parts, so a Call data type produces a call template, and any other type falls back to a plain
 * interface template. Names matching neither pattern give no template, which makes the base
 * class's TryBuildParameter return false.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;


namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
  internal class InstructionUncodedInterfaceParameterFactory :
    InstructionParameterFactoryBase<IInterfaceParameter>
  {
    #region construction

    public InstructionUncodedInterfaceParameterFactory(IParameterConventions parameterConventions)
    {
      m_ParameterConventions = parameterConventions ??
        throw new ArgumentNullException("parameterConventions");

      // Each creator returns null when it does not apply; this one only handles the Call data
      // type.
      m_SpecialParameterCreators = new List<Func<string, InterfaceSection, int, DataType, IParameterTemplate<IInterfaceParameter>>> {
        (name, section, sectionIndex, dataType) =>
          !dataType.Equals(DataType.Call) ? null :
            new CallInterfaceParameterTemplate(m_ParameterConventions,
              name, section, sectionIndex)
      }.AsReadOnly();
    }

    #endregion

    #region private methods

    protected override bool TryBuildTemplate(
      string parameterVirtualName, out IParameterTemplate<IInterfaceParameter> template)
    {
      // The label check runs first, and the normal pattern is tried only when it fails; the second
      // call reassigns the out value.
      return TryBuildLabel(parameterVirtualName, out template) ||
        TryBuildNormalTemplate(parameterVirtualName, out template);
    }

    private bool TryBuildNormalTemplate(string parameterVirtualName,
      out IParameterTemplate<IInterfaceParameter> template)
    {
      Match match = ParameternameConventions.UncodedVariable.Match(parameterVirtualName);
      template = null;

      if(match.Success) {
        String groupValue(string groupName) {
          return match.Groups[groupName].Value;
        }

        var dataType = ParameternameConventions.MapDatatype(groupValue("DataType"));
        var section = ParameternameConventions.MapSection(groupValue("Section"));
        string sectionIndexValue = groupValue("SectionIndex");
        // The section index is resolved against the already mapped section, not from the index
        // text alone.
        var sectionIndex = ParameternameConventions.MapSectionIndex(section, sectionIndexValue);

        // The query yields one result per creator, so with this single creator it is that
        // creator's output, and a null result falls through to the plain template.
        template = (from c in m_SpecialParameterCreators
                    select c(parameterVirtualName, section, sectionIndex, dataType)).SingleOrDefault()
          ?? CreateUncodedInterfaceTemplate(parameterVirtualName, section, sectionIndex, dataType);
      }

      return template != null;
    }

    private bool TryBuildLabel(string parameterVirtualName, 
      out IParameterTemplate<IInterfaceParameter> template)
    {
      template = null;
      Match labelMatch = ParameternameConventions.LabelParameter.Match(parameterVirtualName);
      if(labelMatch.Success) {
        // Every label gets the same fixed placement and type, whatever the rest of its name holds.
        template = CreateUncodedInterfaceTemplate(parameterVirtualName, InterfaceSection.Static, 1,
          DataType.String, InterfaceType.Iec);
      }

      return template != null;
    }

    private IParameterTemplate<IInterfaceParameter> CreateUncodedInterfaceTemplate(
      string name, InterfaceSection section, int sectionIndex, DataType dataType,
      InterfaceType interfaceType = InterfaceType.Normal)
    {
      // Only IEC, Normal and SfcTransition interface types are accepted; any other value throws.
      if(interfaceType != InterfaceType.Iec &&
         interfaceType != InterfaceType.Normal &&
         interfaceType != InterfaceType.SfcTransition)
      {
        throw new ArgumentOutOfRangeException("interfaceType");
      }
      // Templates from this factory always carry CodedType.Unknown.
      return new InterfaceParameterTemplate(
        m_ParameterConventions, name,
        interfaceType, section, sectionIndex, dataType, CodedType.Unknown);
    }

    #endregion

    #region data

    private readonly IParameterConventions m_ParameterConventions;
    /// <summary>
    /// Built once in the constructor and read-only, so the set of creators cannot change after
    /// construction.
    /// </summary>
    private readonly IList<Func<string, InterfaceSection, int, DataType, IParameterTemplate<IInterfaceParameter>>> m_SpecialParameterCreators;

    #endregion
  }
}
