/*
 * For one network, removes the cross-reference locations that DB-block and global-access
 * identifiers have in it, while tying each such identifier to a placeholder location in the
 * preceding network id. Callers construct it, call ForConvertFromV10_5toV11, and dispose the
 * returned object, typically in a using block. Disposing deletes the placeholder from every held
 * identifier. The removed locations are kept per identifier in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    // Simulate the old behavior that xRef to a Block
    // was gone for a while which would affect interface and
    // protection checks
    internal sealed class HoldIdentsButPurgeXRefOfCurrentNetIfRequired : IDisposable
    {
      /// <summary>
      /// Makes a second Dispose call do nothing.
      /// </summary>
      private bool m_Disposed;
      /// <summary>
      /// Placeholder location added to every held identifier; it is set by ForConvertFromV10_5toV11
      /// and read by Dispose.
      /// </summary>
      private CrossRefLocation m_TemporaryXRef;
      /// <summary>
      /// Stays null when the method was not called or no identifier matched, and Dispose then has
      /// nothing to remove.
      /// </summary>
      private List<IIdent> m_IdentsHold;
      /// <summary>
      /// Created lazily on the first removed location.
      /// </summary>
      private Dictionary<IIdent, List<CrossRefLocation>> m_DeletedLocations;
      private IIdentManager m_IdentManager;
      private int m_NetId;

      /// <summary>
      /// Only stores the arguments; no identifier is touched until ForConvertFromV10_5toV11 runs.
      /// </summary>
      public HoldIdentsButPurgeXRefOfCurrentNetIfRequired(int netId, IIdentManager identManager)
      {
        if (identManager == null)
        {
          throw new ArgumentNullException("identManager");
        }
        m_IdentManager = identManager;
        m_NetId = netId;
      }

      private static IList<IIdent> GetIdentsOfNetwork(int netId, IIdentManager identManager)
      {
        // Copies the manager's identifiers for the network into a new list.
        IList<IIdent> retVal = new List<IIdent>();
        foreach (var id in identManager.GetIdentsOfNetwork(netId))
        {
          retVal.Add(id);
        }
        return retVal;
      }

      // Only care about external usages or internal protected usage
      private static IList<IIdent> FilterIdentsToCareAbout(IList<IIdent> identList)
      {
        IList<IIdent> retVal = new List<IIdent>();
        if (identList != null)
        {
          // we only need to take care of db elements because 
          // all other usages will get removed anyway when changing the
          // interface afterwards
          foreach (var ident in identList)
          {
            // Any identifier that is neither IDepDBBlock nor IGlobalAccess is dropped, so an empty
            // result means nothing is held.
            if ((ident is IDepDBBlock) || (ident is IGlobalAccess))
            {
              retVal.Add(ident);
            }
          }
        }
        return retVal;
      }

      private void RememberDeletedXRefLocation(IIdent ident, CrossRefLocation xRef)
      {
        if (ident == null)
        {
          return;
        }
        if (m_DeletedLocations == null)
        {
          m_DeletedLocations = new Dictionary<IIdent, List<CrossRefLocation>>();
        }
        // Repeated calls for the same identifier append to one list.
        if (m_DeletedLocations.ContainsKey(ident))
        {
          m_DeletedLocations[ident].Add(xRef);
        }
        else
        {
          List<CrossRefLocation> locs = new List<CrossRefLocation>();
          locs.Add(xRef);
          m_DeletedLocations.Add(ident, locs);
        }
      }

      private void Dispose(bool disposing)
      {
        if (!m_Disposed)
        {
          if (disposing && (m_IdentsHold != null))
          {
            foreach (var ident in m_IdentsHold)
            {
              // Removes only the placeholder, looked up by its network id and UId.
              ident.DeleteLocation(m_TemporaryXRef.NetId, m_TemporaryXRef.UId);
            }
          }
          m_Disposed = true;
        }
      }

      public IDisposable ForConvertFromV10_5toV11()
      {
        m_TemporaryXRef = new CrossRefLocation();
        // With m_NetId 5 the placeholder sits at network 4 with UId -1, so it can never match the
        // network 5 test below.
        m_TemporaryXRef.NetId = m_NetId - 1;
        m_TemporaryXRef.UId = -1;
        IList<IIdent> identsOfCurrentNetwork = FilterIdentsToCareAbout(GetIdentsOfNetwork(m_NetId, m_IdentManager));
        if (identsOfCurrentNetwork != null && identsOfCurrentNetwork.Count > 0)
        {
          m_IdentsHold = new List<IIdent>(identsOfCurrentNetwork.Count);
          foreach (var ident in identsOfCurrentNetwork)
          {
            // remember locations temporarily
            ident.AddLocation(m_TemporaryXRef);
            m_IdentsHold.Add(ident);
            // get all xref locations of current network
            foreach (CrossRefLocation loc in ((IIdentInternal)ident).GetXRefLocationsOfNetwork(m_NetId).ToList())
            {
              // The locations were copied with ToList, so deleting inside this loop does not
              // change the sequence being walked.
              if (loc.NetId == m_NetId &&
                loc.UId != m_TemporaryXRef.UId) 
              {
                // delete if location is part of this network but not
                // our temporary new xRef
                RememberDeletedXRefLocation(ident, loc);
                ident.DeleteLocation(loc.NetId, loc.UId);
              }
            }
          }
        }
        // Returns itself so the caller's using block ends by removing the placeholder.
        return this;
      }

      public void Dispose()
      {
        // IDispose-Implementierung
        this.Dispose(true);
        GC.SuppressFinalize(this);
      }
    }

}
