/*
 * Works out cross-reference locations for elements of one FLD network: labels, references,
 * instruction parts, call parts and the net itself. The base class builds the locations, and each
 * TryGetNewLocation overload chooses which base helper fits the element. A reference is classed by
 * whether it is wired, serves as the data block of an instruction or call part, or serves as a
 * call part's code block; a reference that matches none of these yields null.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected
{
  internal class FLDXRefLocationCreator : XRefLocationCreatorBase
  {
    private IFLDNet m_Net;

    /// <summary>
    /// Because the base arguments use null-conditionals, base construction finishes before the net
    /// null check runs. The factory lambda reads net.Dependency each time it is invoked, not once
    /// at construction.
    /// </summary>
    public FLDXRefLocationCreator(int compileUnitRefId, IFLDNet net, ICompileUnit compileUnit)
      : base(net?.Dependency?.IdentInfo
        , compileUnitRefId
        , compileUnit
        , (instruction, calleeblockInterfaceInfo) =>
        {
          return net?.Dependency?.BlockLogicExtractionInterface?.CreateIIdentXRefLocationUpdateForSymbolPathRequested(
            net?.Dependency?.CompileUnit
            , instruction
            , calleeblockInterfaceInfo);
        })
    {
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      m_Net = net;
    }

    public CrossRefLocation? TryGetNewLocation(IFLDLabel label)
    {
      CrossRefLocation? result = null;
      if (label != null)
      {
        // Only labels present in this net's Labels map get a location; any other label gives null.
        if (m_Net.Labels.ContainsKey(label.UId))
        {
          result = TryGetNewLocationForNetworkLabel(label.UId);
        }
      }

      return result;
    }

    public CrossRefLocation? TryGetNewLocation(IFLDReference reference)
    {
      if (reference != null)
      {
        if (m_Net.References.ContainsKey(reference.UId))
        {
          // Wired references take the wire-based path and skip the part scan.
          if (reference.Wire != null)
          {
            return TryGetNewLocationForWiredReference(reference);
          }
          // search parts
          foreach (var part in m_Net.Parts.Values)
          {
            // The first part in Parts.Values whose instruction or call data block is this
            // reference wins. It is resolved as an instance against that part's generic interface
            // or block interface.
            if (part?.AsInstructionPart?.DataBlock == reference || part?.AsCallPart?.DataBlock == reference)
            {
              return TryGetXRefLocationForInstance(reference.Ident, reference.UId, part?.AsInstructionPart?.GenericInterface, part?.AsCallPart?.BlockIF);
            }
            else if (part?.AsCallPart?.CodeBlock == reference)
            {
              // The code block of a call part resolves as a type-operand location.
              return TryGetNewLocationForCREFTypeOperand(reference.UId);
            }
          }
        }
      }
      return null;
    }


    public CrossRefLocation? TryGetNewLocation(IFLDInstructionPart instructionPart)
    {
      return TryGetNewLocationForLREF(instructionPart.UId);
    }


    public CrossRefLocation? TryGetNewLocation(IFLDCallPart callPart)
    {
      return TryGetNewLocationForCREFBlockInterface(callPart.UId);
    }

    public CrossRefLocation? TryGetNewLocation(IFLDNet net)
    {
      // RefId and UId must both be non-zero; otherwise the result is null.
      if (net.RefId != 0 && net.UId != 0)
      {
        return TryGetNewLocationForNet(net.UId, net.Dependency.CompileUnit.ProgrammingContext);
      }

      return null;
    }

    private CrossRefLocation? TryGetNewLocationForWiredReference(IFLDReference reference)
    {
      if (reference != null)
      {
        var wire = reference.Wire;

        // With more than two connections the reference feeds several pins, so a WireToGateBox
        // location is made without looking at any part.
        if (wire.AccessHelper.ConnectionCount > 2) // to multiple pins of multiple gates
        {
          return GetNewIIdentXRefLocation(reference.UId, CrossRefAccessKind.WireToGateBox, 0, false);
        }
        else if (wire.AccessHelper.ConnectionCount == 2)
        {
          // With exactly two connections, the part connection found supplies the pin and gate. If
          // FirstOrDefault finds none, they are passed as null. A one-connection wire falls
          // through and yields null.
          var connection = wire.AccessHelper.GetPartConnections().FirstOrDefault();
          var partInstance = connection?.Part;
          
          return TryGetXRefLocationForReferenceInShortWire(reference.Ident, reference.UId, connection?.Pin, partInstance?.Gate, partInstance?.AsInstructionPart?.GenericInterface, partInstance?.AsCallPart?.BlockIF);
        }
      }
      return null;
    }
  }
}
