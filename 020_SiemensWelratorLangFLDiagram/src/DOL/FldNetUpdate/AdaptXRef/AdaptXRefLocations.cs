namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.AdaptXRef
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

  /// <summary>
  /// Helper class to adapt XRef locations in network which are referenced by the updateInfos.
  /// </summary>
  internal class AdaptXRefLocations
  {
    /// <summary>
    /// Creates an instance with the given network and IdentManger.
    /// </summary>
    /// <param name="net">A network that might contain references that should be updated.</param>
    /// <param name="identManager">IdentManager related to the given network.</param>
    /// <param name="netId">Network id.</param>
    public AdaptXRefLocations(IFLDNet net, IIdentManager identManager, int netId)
    {
      // Both dependencies are checked here because Adapt dereferences them without further checks.
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      if (identManager == null)
      {
        throw new ArgumentNullException("identManager");
      }

      m_Net = net;
      m_IdentManager = identManager;
      m_NetId = netId;
    }

    /// <summary>
    /// Adapts idents in the given collection of updateInfos by getting CrossRefLocations
    /// and passing them to the related HidentLocation.
    /// This method can be called several times as all the updates are handled in a common way.
    /// </summary>
    /// <param name="updateInfos">A collection of updates that should be handled.</param>
    /// <returns>
    /// True if the update was complete successfully for all idents. False if an exception occured.
    /// </returns>
    public bool Adapt(IEnumerable<OperandUpdateInfo> updateInfos)
    {
      var success = true;

      if (updateInfos != null)
      {
        // Computes the new expected locations for the current state of the network; it is created
        // on every call, so repeated calls see later changes.
        var expectedXRef
          = new FLDXRefLocationCreator(m_NetId, m_Net, m_Net.Dependency.CompileUnit);

        // The chain is lazy: update info yields a ref id, the ref id yields an ident, the ident
        // yields its locations in this net, and each location yields a uid. The ident manager is
        // only queried while the loop runs.
        foreach (var uId in this.GetUIdFromXRefLocation(
          this.GetLocationsOfNetwork(
            this.GetIdentFromRefIds(
              this.GetRefIdsOfIdentsToUpdate(updateInfos)))))
        {
          // A uid may appear in several collections, so each one is checked independently rather
          // than with else-if.
          if (m_Net.Labels.ContainsKey(uId))
          {
            var label = m_Net.Labels[uId];
            var location = expectedXRef.TryGetNewLocation(label);

            if (label.Ident != null && location != null)
            {
              // Using &= keeps going after a failure, so every ident still gets its update and the
              // result is false if any one failed.
              success &= label.Ident.UpdateLocation(location.Value);
            }
          }

          if (m_Net.References.ContainsKey(uId))
          {
            var reference = m_Net.References[uId];
            var location = expectedXRef.TryGetNewLocation(reference);

            if (reference.Ident != null && location != null)
            {
              success &= reference.Ident.UpdateLocation(location.Value);
            }
          }

          if (m_Net.Parts.ContainsKey(uId))
          {
            var part = m_Net.Parts[uId];

            // An instruction part takes precedence; a call part is only handled when the part is
            // not an instruction part.
            if (part?.AsInstructionPart != null)
            {
              var location = expectedXRef.TryGetNewLocation(part.AsInstructionPart);

              if (part.AsInstructionPart.GenericInterface != null
                && location != null)
              {
                success &= part.AsInstructionPart.GenericInterface.UpdateLocation(location.Value);
              }
            }
            else if (part?.AsCallPart != null)
            {
              var location = expectedXRef.TryGetNewLocation(part.AsCallPart);

              if (part.AsCallPart.BlockIF != null
                && location != null)
              {
                success &= part.AsCallPart.BlockIF.UpdateLocation(location.Value);
              }
            }
          }
        }
      }

      return success;
    }

    private IEnumerable<int> GetRefIdsOfIdentsToUpdate(
      IEnumerable<OperandUpdateInfo> updateInfos)
    {
      if (updateInfos != null)
      {
        foreach (var updateInfo in updateInfos)
        {
          // The new ref id is preferred; the old one is used only when no new one is set, and an
          // info with both zero yields nothing.
          if (updateInfo.NewRefId != 0)
          {
            yield return updateInfo.NewRefId;
          }
          else if (updateInfo.OldRefId != 0)
          {
            yield return updateInfo.OldRefId;
          }
        }
      }
    }

    private IEnumerable<IIdent> GetIdentFromRefIds(IEnumerable<int> refIds)
    {
      if (refIds != null)
      {
        foreach (var refId in refIds)
        {
          // Non-positive ids are skipped, so zero or negative values never reach the ident
          // manager.
          if (refId > 0)
          {
            var ident = m_IdentManager.Get(refId);

            if (ident != null)
            {
              yield return ident;
            }
          }
        }
      }
    }

    private IEnumerable<CrossRefLocation> GetLocationsOfNetwork(IEnumerable<IIdent> idents)
    {
      if (idents != null)
      {
        foreach (var ident in idents)
        {
          if (ident != null)
          {
            foreach (var location in ident.Locations)
            {
              // Only locations in this network are kept; the same ident may be used in other
              // networks, and those are left untouched.
              if (location.NetId == m_NetId)
              {
                yield return location;
              }
            }
          }
        }
      }
    }

    private IEnumerable<int> GetUIdFromXRefLocation(IEnumerable<CrossRefLocation> xRefsOfNetwork)
    {
      if (xRefsOfNetwork != null)
      {
        foreach (var xRefOfNetwork in xRefsOfNetwork)
        {
          yield return xRefOfNetwork.UId;
        }
      }
    }

    private IFLDNet m_Net;
    private IIdentManager m_IdentManager;
    private int m_NetId;

  }


}
