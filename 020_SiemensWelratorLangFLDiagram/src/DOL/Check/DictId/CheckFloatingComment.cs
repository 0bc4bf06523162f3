/*
 * Reports the UIds of wires and parts in a net that carry a nonzero comment id although the part
 * library proxy says their element type does not support an element comment. Check fetches the
 * proxy through the net's dependency, then walks every wire and afterwards every part, so wire
 * UIds come before part UIds in the result. A missing dependency, proxy, part map or wire map
 * stops the check with an InvalidOperationException.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId
{
#region Using Directives

  using System;
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

#endregion

  internal class CheckFloatingComment
  {
    /// <summary>
    /// Set once by the constructor and never null; its dependency and maps are read again on each
    /// Check call.
    /// </summary>
    private readonly IFLDNet m_Net;

    public CheckFloatingComment(IFLDNet net)
    {
      this.m_Net = net ?? throw new ArgumentNullException(nameof(net));
    }

    private IFLDPartLibProxy GetPartLibProxy()
    {
      IFLDNetDependency dependency = this.m_Net.Dependency;
      if (dependency == null)
      {
        throw new InvalidOperationException("IFLDNet.Dependency must not be null");
      }

      IFLDPartLibProxy partLibProxy = dependency.FLDPartLibProxy;
      if (partLibProxy == null)
      {
        throw new InvalidOperationException("IFLDNet.Dependency.FLdPartLibProxy must not be null");
      }
      return partLibProxy;
    }

    private IEnumerable<IFLDPart> GetParts()
    {
      var parts = this.m_Net.Parts;
      if (parts == null)
      {
        throw new InvalidOperationException("IFLDNet.Parts must not be null");
      }
      return parts.Values;
    }

    private IEnumerable<IFLDWire> GetWires()
    {
      var wires = this.m_Net.Wires;
      if (wires == null)
      {
        throw new InvalidOperationException("IFLDNet.Wires must not be null");
      }
      return wires.Values;
    }

    /// <summary>
    /// Returns a new list on each call; it is empty when no element has a comment id or when every
    /// commented element type supports comments.
    /// </summary>
    public IList<int> Check()
    {
      List<int> result = new List<int>();
      IFLDPartLibProxy partLibProxy = this.GetPartLibProxy();
      foreach (var wire in this.GetWires())
      {
        if (wire.CommentId != 0) // 0 id means no dict
        {
          // The query takes nothing from the wire, so for one proxy every commented wire gets the
          // same answer: either all of them are reported or none is.
          if (!partLibProxy.ElementSupportsElementComment(NetElementType.JumpDest, string.Empty))
          {
            result.Add(wire.UId);
          }
        }
      }
      foreach (var part in this.GetParts())
      {
        if (part.CommentId != 0) // 0 id means no dict
        {
          // Instruction parts are tested before call parts, so a part exposing both counts as an
          // instruction; every other part is tested as a gate under its gate name.
          if (part.AsInstructionPart != null)
          {
            if (!partLibProxy.ElementSupportsElementComment(NetElementType.ContextMenuInstruction, string.Empty))
            {
              result.Add(part.UId);
            }
          }
          else if (part.AsCallPart != null)
          {
            if (!partLibProxy.ElementSupportsElementComment(NetElementType.CallStatement, string.Empty))
            {
              result.Add(part.UId);
            }
          }
          else
          {
            if (!partLibProxy.ElementSupportsElementComment(NetElementType.Gate, part.Gate.Name))
            {
              result.Add(part.UId);
            }
          }
        }
      }
      return result;
    }
  }
}
