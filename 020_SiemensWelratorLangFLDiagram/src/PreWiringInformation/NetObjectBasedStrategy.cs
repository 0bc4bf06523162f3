/*
 * Finds the ident reference id of the operand wired to a named parameter of a call by rebuilding
 * the network from the compile unit's XML. TryToGetOperandIdentRefId runs a chain of lookups. It
 * reads the net, finds the call part by its own UId or its code or data block UId, maps the
 * parameter name to a pin, and then follows that pin's wire to a reference. Each step returns null
 * or 0 when it cannot go on, and the next step passes that along. Any failure therefore ends as
 * false with identRefId 0.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.PreWiringInformation
{
  internal class NetObjectBasedStrategy : IPreWiringInformationStrategy
  {
    public bool TryToGetOperandIdentRefId(ICompileUnit compileUnit, int callUId, string parameterName, out int identRefId)
    {
      if (compileUnit == null) throw new ArgumentNullException("compileUnit");

      // 0 doubles as the not-found value, so an empty compile unit yields false, and an operand
      // whose RefId is 0 cannot be told apart from no operand.
      identRefId = 0;
      if (!compileUnit.IsEmpty)
      {
        using (compileUnit.Parent.IdentManager.Register(IdentManagerRegisterMode.Changeable)) // changeable only to clear list of created idents
        {
          IFLDNet net = CreateNetAndReadXML(compileUnit);
          IFLDCallPart callPart = GetCallPartFromNet(callUId, net);
          IFLDPartConnection con = GetParameterConnection(parameterName, callPart);
          identRefId = GetIdentFromParameterConnection(con);
        }
      }
      return identRefId != 0;
    }

    private static IBlockInterfaceInfo GetBlockInterfaceInfo(IFLDCallPart callPart)
    {
      return callPart != null ? callPart.BlockIF : null;
    }

    private static int GetIdentFromParameterConnection(IFLDPartConnection parameterCon)
    {
      int identId = 0;
      // Only a wire with exactly two connections is followed; a wire that branches to more
      // connections gives 0.
      if (parameterCon != null && IsShortWire(parameterCon.Wire))
      {
        // If the wire carries a reference, its operand is the answer and the other end of the wire
        // is not examined.
        IFLDReference refPart = parameterCon.Wire.AccessHelper.GetReferences().FirstOrDefault();
        if (refPart != null)
        {
          identId = refPart.Operand?.RefId ?? 0;
        }
        else
        {
          var index = parameterCon.Wire.Connections.IndexOf(parameterCon);
          // With two connections the index is 0 or 1, so 1 - index picks the opposite end: index 1
          // gives 0 and index 0 gives 1.
          var indexOfOtherPart = 1 - index;
          IFLDPartConnection otherPartCon = parameterCon.Wire.Connections[indexOfOtherPart] as IFLDPartConnection;
          if (otherPartCon != null)
          {
            IFLDPart part = otherPartCon.Part;
            if (part != null)
            {
              #region open contact, connection to the rlo left inside contact used, i.e. top connection
              
              // A contact whose top connection is fed from the power line yields the operand on
              // the first connection of its AddressTop wire; a null anywhere in that chain gives
              // 0.
              if (part.GateFacade.GateType == GateTypeInternal.Contact &&
                  part.AccessHelper.GetConnection(PinNames.TopConnection).Wire?.Powerline == true)
              {
                identId = part.AccessHelper.GetConnection(PinNames.AddressTop)?.Wire?.Connections[0]?.AsReference?.Operand?.RefId ?? 0;
              }

              #endregion

              #region And-Box with two inputs, connection to rlo left inside box used, i.e. top connection

              /*  top connection used: in XML this is TopConnectedFromLeft=true and optional 
                *Port Name="BoxIn" Uid="11">
                  <Wire>
                    <Powerrail Uid="13" />
                    <NameCon UId="12" Name="top" /> */
              else if (part.GateFacade.GateType == GateTypeInternal.And && part.AccessHelper.ConnectionsCount == 2)
              {
                // simulate that rlo top connection is used and search ident on that network.
                return GetIdentFromParameterConnection(
                  part.AccessHelper.GetConnection(PinNames.TopConnection, 1));
              }

              #endregion

              #region Negation box: connection '1' used to search rlo identf recursive
              // A part has one gate type, so this test can match only when neither branch above
              // did. The search then starts again from the negation box's own top connection.
              if (part.GateFacade.GateType == GateTypeInternal.Not)
              {
                return GetIdentFromParameterConnection(part.AccessHelper.GetConnection(PinNames.TopConnection));
              }
              #endregion
            }
          }
        }
      }
      return identId;
    }

    private static bool IsShortWire(IFLDWire wire)
    {
      // A null wire counts as not short, so callers need not check the wire first.
      return wire != null && wire.AccessHelper.ConnectionCount == 2;
    }

    private static IFLDPartConnection GetParameterConnection(string parameterName, IFLDCallPart callPart)
    {
      if (callPart == null)
      {
        return null;
      }

      IBlockInterfaceInfo bii = GetBlockInterfaceInfo(callPart);
      if (bii == null)
      {
        return null;
      }

      // A negative index means neither a Name nor a GenericName of the block parameters matched.
      int parameterIndex = GetParameterIndex(parameterName, bii);
      if (parameterIndex < 0)
      {
        return null;
      }
      // Pin indices on the call part are shifted by one against the parameter list.
      parameterIndex++;

      IFLDPartConnection connection;

      // A failed lookup sets the connection to null explicitly, so the caller gets null rather
      // than whatever TryGetConnection assigned.
      if (!callPart.AccessHelper.TryGetConnection(PinNames.None, parameterIndex, out connection))
      {
        connection = null;
      }

      return connection;
    }

    private static int GetParameterIndex(string parameterName, IBlockInterfaceInfo bii)
    {
      int indexOfFoundParameter = -1;
      // When BlockParameterInfos is null, the lifted comparison is false and the loop does not
      // run, so -1 is returned. Otherwise the first parameter whose Name or GenericName matches,
      // ignoring case, wins.
      for (int index = 0; index < bii.BlockParameterInfos?.Count; index++)
      {
        var blockParameterInfo = bii.BlockParameterInfos[index];
        if (string.Equals(blockParameterInfo.Name, parameterName, StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(blockParameterInfo.GenericName, parameterName, StringComparison.InvariantCultureIgnoreCase))
        {
          indexOfFoundParameter = index;
          break;
        }
      }

      return indexOfFoundParameter;
    }

    private static IFLDCallPart GetCallPartFromNet(int callUId, IFLDNet net)
    {
      IFLDCallPart callPart = null;
      if (net != null && net.Parts != null)
      {
        foreach (var part in net.Parts.Values)
        {
          // Parts that are not call parts give null here, and IsCallPartWithUId rejects them.
          var currentCallPart = part?.AsCallPart;
          if (IsCallPartWithUId(callUId, currentCallPart))
          {
            callPart = currentCallPart;
            break;
          }
        }
      }

      return callPart;
    }

    private static bool IsCallPartWithUId(int callUId, IFLDCallPart callPart)
    {
      if (callPart == null)
      {
        return false;
      }

      // The UId may name the call itself, its code block or its data block; for example, passing
      // the data block's UId finds the call that uses that block.
      if (callPart.UId == callUId)
      {
        return true;
      }

      if (callPart.CodeBlock != null && (callPart.CodeBlock.UId == callUId))
      {
        return true;
      }

      if (callPart.DataBlock != null && (callPart.DataBlock.UId == callUId))
      {
        return true;
      }

      return false;
    }

    private static IFLDNet CreateNetAndReadXML(ICompileUnit compileUnit)
    {
      // A fresh net is built on every query. If reading the XML reports an error, the net is
      // dropped and null is returned, which GetCallPartFromNet treats as no match.
      IFLDNet net = new Net(compileUnit, ProgrammingLanguage.FlgNet, null, null);
      if (net.Serialization.TryReadXmlFromCompileUnit().Error)
      {
        return null;
      }

      return net;
    }
  }
}
