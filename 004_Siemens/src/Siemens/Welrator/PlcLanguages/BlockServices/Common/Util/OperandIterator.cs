/*
 * Extension methods here turn a call description or a diagram part into a sequence of (section,
 * operand reference, 1-based parameter or pin index) tuples. For call infos, instruction parts and
 * call parts with a block interface, each wired parameter is sorted by section into InOut, OUT,
 * RET and IN buckets, and MergeLists joins them as reversed InOut, reversed OUT, the return value,
 * then reversed IN. Any other part falls back to a lazy walk over its connections that maps pin
 * direction to section. Parameters without an operand are skipped on every path, so the indices in
 * the result can have gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util {
  /// <summary>
  /// Extension methods to get an operands interator
  /// </summary>
  internal static class OperandIterator {
    /// <summary>
    /// Indices in the result are the 1-based positions used with GetActPara.
    /// </summary>
    public static IEnumerable<Tuple<Section, IReference, int>> GetOperandIterator(this ICallInfo callInfo) {
      return GetParameters(callInfo);
    }

    /// <summary>
    /// Checks run in order: an instruction part wins, and a call part is only treated as such when
    /// its BlockIF is set; a call part without one takes the generic pin walk.
    /// </summary>
    public static IEnumerable<Tuple<Section, IReference, int>> GetOperandIterator(this IFLDPart part) {
      if (part.AsInstructionPart != null) {
        return GetParameters(part.AsInstructionPart);
      }

      if (part.AsCallPart != null && part.AsCallPart.BlockIF != null) {
        return GetParameters(part.AsCallPart);
      }

      //Default
      return GetParameters(part);
    }

    /// <summary>
    /// The cast sends the migration part through the IFLDPart dispatch above.
    /// </summary>
    public static IEnumerable<Tuple<Section, IReference, int>> GetOperandIterator(this VELVOTROMigrationPart part) {
      return GetOperandIterator((IFLDPart)part);
    }

    /// <summary>
    /// Parameters are read 1 to ParaNum; a section other than the four handled is dropped, and if
    /// several RET parameters exist only the last one is kept.
    /// </summary>
    private static IEnumerable<Tuple<Section, IReference, int>> GetParameters(ICallInfo callInfo) {
      int noPara = callInfo.ParaNum;
      var parameters = new List<Tuple<Section, IReference, int>>(noPara);
      var outs = new List<Tuple<Section, IReference, int>>();
      var ins = new List<Tuple<Section, IReference, int>>();
      Tuple<Section, IReference, int> ret = null;

      for (int i = 1; i <= noPara; i++) {
        IReference op = callInfo.GetActPara(i);
        if (op == null) {
          continue;
        }

        Section section = callInfo.GetFormalSection(i);
        switch (section) {
          case Section.InOut:
            parameters.Add(new Tuple<Section, IReference, int>(section, op, i));
            break;
          case Section.OUT:
            outs.Add(new Tuple<Section, IReference, int>(section, op, i));
            break;
          case Section.RET:
            ret = new Tuple<Section, IReference, int>(section, op, i);
            break;
          case Section.IN:
            ins.Add(new Tuple<Section, IReference, int>(section, op, i));
            break;
        }
      }

      // Example: InOut at 1 and 2, OUT at 3, IN at 4 and 5 come out in the order 2, 1, 3, 5, 4.
      return MergeLists(parameters, outs, ins, ret);
    }

    private static IEnumerable<Tuple<Section, IReference, int>> GetParameters(IFLDInstructionPart part) {
      int noPara = part.AccessHelper.ConnectionsCount;
      var parameters = new List<Tuple<Section, IReference, int>>(noPara);
      var inouts = new List<Tuple<Section, IReference, int>>();
      var outs = new List<Tuple<Section, IReference, int>>();
      Tuple<Section, IReference, int> ret = null;
      IList<IFLDPartConnection> connections = GetConnections(part);

      // With no library parameters the result is empty, and the expanded infos are never fetched.
      if (part.GenericInterface.LibraryParameterInfo.Length == 0) {
        return Enumerable.Empty<Tuple<Section, IReference, int>>();
      }

      // The index reported is the position in this expanded list plus one, not the position among
      // connections; each connection is found by parameter name.
      ILibraryParameterInfo[] paras = part.GetLibraryParameterInfosAfterExpand();

      for (int i = 0; i < paras.Length; i++) {
        ILibraryParameterInfo para = paras[i];
        IFLDPartConnection conn = GetConnection(para.Name, connections);
        IFLDWire wire = conn?.Wire;
        // Only the first reference on the wire is used, even if the wire carries more.
        IReference op = (IReference)wire?.AccessHelper.GetReferences().FirstOrDefault();
        if (op == null) {
          continue;
        }

        Section section = para.Section;
        switch (section) {
          case Section.InOut:
            parameters.Add(new Tuple<Section, IReference, int>(section, op, i + 1));
            break;
          case Section.OUT:
            outs.Add(new Tuple<Section, IReference, int>(section, op, i + 1));
            break;
          case Section.RET:
            ret = new Tuple<Section, IReference, int>(section, op, i + 1);
            break;
          case Section.IN:
            // IN entries go into the list named inouts, which MergeLists receives as its ins
            // argument.
            inouts.Add(new Tuple<Section, IReference, int>(section, op, i + 1));
            break;
        }
      }

      return MergeLists(parameters, outs, inouts, ret);
    }

    private static IEnumerable<Tuple<Section, IReference, int>> GetParameters(IFLDCallPart part) {
      int noPara = part.AccessHelper.ConnectionsCount;
      var parameters = new List<Tuple<Section, IReference, int>>(noPara);
      var outs = new List<Tuple<Section, IReference, int>>();
      var inouts = new List<Tuple<Section, IReference, int>>();
      Tuple<Section, IReference, int> ret = null;
      IList<IFLDPartConnection> connections = GetConnections(part);
      IList<IBlockParameterInfo> blockParameterInfo = part.BlockIF.BlockParameterInfos;

      // if there are connections which do not have a corresponding block parameter - call interface broken
      if (connections.Count != blockParameterInfo.Count) {
        return Enumerable.Empty<Tuple<Section, IReference, int>>();
      }

      for (int i = 0; i < blockParameterInfo.Count; i++) {
        // The i-th non-EN/ENO/BIE connection is assumed to belong to the i-th block parameter.
        IFLDPartConnection c = connections[i];
        IFLDWire wire = c.Wire;
        IReference op = (IReference)wire?.AccessHelper.GetReferences().FirstOrDefault();
        if (op == null) {
          continue;
        }

        Section section = blockParameterInfo[i].Section;
        switch (section) {
          case Section.InOut:
            parameters.Add(new Tuple<Section, IReference, int>(section, op, i + 1));
            break;
          case Section.OUT:
            outs.Add(new Tuple<Section, IReference, int>(section, op, i + 1));
            break;
          case Section.RET:
            ret = new Tuple<Section, IReference, int>(section, op, i + 1);
            break;
          case Section.IN:
            inouts.Add(new Tuple<Section, IReference, int>(section, op, i + 1));
            break;
        }
      }

      return MergeLists(parameters, outs, inouts, ret);
    }

    private static IEnumerable<Tuple<Section, IReference, int>> MergeLists(
      List<Tuple<Section, IReference, int>> parameters, IList<Tuple<Section, IReference, int>> outs,
      IList<Tuple<Section, IReference, int>> ins, Tuple<Section, IReference, int> returnParam) {
      // The InOut list is reversed in place and then extended, so the same list object is returned
      // as the result.
      parameters.Reverse();

      AddRangeReverse(parameters, outs);

      // The return parameter sits between the outputs and the inputs.
      if (returnParam != null) {
        parameters.Add(returnParam);
      }

      AddRangeReverse(parameters, ins);
      return parameters;
    }

    /// <summary>
    /// Appends the items of range from last to first; range itself is left unchanged.
    /// </summary>
    private static void AddRangeReverse(ICollection<Tuple<Section, IReference, int>> list,
      IList<Tuple<Section, IReference, int>> range) {
      for (int i = range.Count - 1; i >= 0; i--) {
        list.Add(range[i]);
      }
    }

    /// <summary>
    /// A lazy iterator: work happens only as the caller enumerates. Wires with zero or several
    /// references are skipped, a missing pin number becomes -1, and the section comes from pin
    /// direction, so RET never appears here.
    /// </summary>
    private static IEnumerable<Tuple<Section, IReference, int>> GetParameters(IFLDPart part) {
      IEnumerable<IFLDPartConnection> connections = part.AccessHelper.GetConnections();

      foreach (IFLDPartConnection conn in connections) {
        IFLDWire wire = conn?.Wire;
        if (wire == null) {
          continue;
        }

        IList<IFLDReference> operands = wire.AccessHelper.GetReferences().ToList();

        if (operands.Count != 1) {
          continue;
        }

        int pinNumber = conn.UId.PinNumber ?? -1;

        yield return
          new Tuple<Section, IReference, int>(conn.Pin.GetSetion(), (IReference)operands[0], pinNumber);
      }
    }

    /// <summary>
    /// A direction outside the five handled throws; on the generic path this surfaces during
    /// enumeration, not when the iterator is obtained.
    /// </summary>
    private static Section GetSetion(this IFLDPinInstance pin) {
      switch (pin.Direction) {
        case PinDirection.None:
          return Section.None;
        case PinDirection.Unknown:
          return Section.Unknown;
        case PinDirection.Input:
          return Section.IN;
        case PinDirection.Output:
          return Section.OUT;
        case PinDirection.Inout:
          return Section.InOut;
        default:
          throw new System.ArgumentOutOfRangeException(nameof(pin), @"Direction property of argument pin");
      }
    }

    /// <summary>
    /// Drops the EN, ENO and BIE pins so that the remaining connections line up with the interface
    /// parameters, keeping their original order.
    /// </summary>
    private static IList<IFLDPartConnection> GetConnections(IFLDPart part) {
      var refConnections = new List<IFLDPartConnection>();
      IEnumerable<IFLDPartConnection> connections = part.AccessHelper.GetConnections();

      foreach (IFLDPartConnection connection in connections) {
        PinNames name = connection.Pin.UId.Name;
        if (name == PinNames.BIE || name == PinNames.ENO || name == PinNames.EN) {
          continue;
        }

        refConnections.Add(connection);
      }

      return refConnections;
    }

    private static IFLDPartConnection GetConnection(string name, IEnumerable<IFLDPartConnection> connections) {
      foreach (IFLDPartConnection conn in connections) {
        // Matches the XML key without regard to case using the invariant culture; the first match
        // wins and null is returned when none matches.
        if (conn.XMLKey.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)) {
          return conn;
        }
      }

      return null;
    }
  }
}
