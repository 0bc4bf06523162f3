/*
 * A fixed, read-only sequence of interface sections. It starts with the parameter sections IN,
 * InOut and Out, then the local ones, and ends with UD, UDT and Void. AsReadOnly stops callers
 * from casting it back to a list and changing it.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  public static class InterfaceSectionOrder
  {
    public static readonly IEnumerable<Section> Order = new List<Section>
      {
        Section.IN,
        Section.InOut,
        Section.Out,
        Section.Static,
        Section.Temp,
        Section.Constant,
        Section.Stat,

        Section.UD,
        Section.UDT,
        Section.Void
      }.AsReadOnly();
  }
}
