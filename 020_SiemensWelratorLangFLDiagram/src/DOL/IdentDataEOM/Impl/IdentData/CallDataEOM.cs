/*
 * Holds the data of a block call: block type, name, number, a parameter-modified timestamp and an
 * ordered list of call parameters. The parameter list is created on the first append, and until
 * then readers get an empty array, so CallParameterData never returns null. Both append overloads
 * end in the four-value overload, which builds a new CallParameterDataEOM, so an appended
 * interface instance is copied field by field rather than stored.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  internal class CallDataEOM : ICallDataEOM
  {
    /// <summary>
    /// Stays null until the first append, then keeps parameters in append order with no check for
    /// duplicate names.
    /// </summary>
    private IList<ICallParameterDataEOM> m_CallParameterData;

    public CallDataEOM()
    {
    }

    /* IBlockTypeDataEOM */
    public Nullable<BlockClass> BlockType { get; set; }

    /* INameDataEOM */
    public string Name { get; set; }

    /* IBlockNumberDataEOM */
    public Nullable<int> BlockNumber { get; set; }

    /* ICallDataEOM */
    public Nullable<DateTime> ParameterModified { get; set; }

    public IEnumerable<ICallParameterDataEOM> CallParameterData
    {
      get
      {
        if (this.m_CallParameterData == null)
        {
          // Before any append a new empty array is returned instead of null, so callers can
          // enumerate without a null check.
          return new ICallParameterDataEOM[] { };
        }

        return m_CallParameterData;
      }
    }

    public void AppendCallParameterData(string name, Nullable<Section> section, string type, Nullable<InterfaceFlags> interfaceFlags)
    {
      if (m_CallParameterData == null)
      {
        // Capacity 1 is only the starting size; the list grows on further appends.
        this.m_CallParameterData = new List<ICallParameterDataEOM>(1) { };
      }

      CallParameterDataEOM callParameterData = new CallParameterDataEOM();
      {
        callParameterData.InterfaceFlags = interfaceFlags;
        callParameterData.Name = name;
        callParameterData.Type = type;
        callParameterData.Section = section;
      }
      m_CallParameterData.Add(callParameterData);
    }

    public void AppendCallParameterData(ICallParameterDataEOM callParameterData)
    {
      if (callParameterData == null)
      {
        throw new ArgumentNullException("callParameterData");
      }

      // Passes the four values on rather than storing the given object, so later changes to that
      // object do not reach this list.
      AppendCallParameterData(callParameterData.Name, callParameterData.Section, callParameterData.Type, callParameterData.InterfaceFlags);
    }
  }
}
