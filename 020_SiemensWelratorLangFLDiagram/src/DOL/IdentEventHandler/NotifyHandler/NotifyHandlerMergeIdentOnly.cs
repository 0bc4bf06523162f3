/*
 * Reacts to ident merge notifications by pointing the net at the surviving idents.
 * NotificationHandler collects each deleted ref id with its merge target into a map. UpdateSource
 * then walks the net's labels, references, instruction parts and call parts, and replaces each
 * ident whose ref id is in the map with the target fetched from the ident manager. Any replacement
 * sets NetWasModified. A target that cannot be resolved throws NetException, and replacements made
 * before it stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler.NotifyHandler
{
  internal class NotifyHandlerMergeIdentOnly : IFLDNotificationHandler
  {
    private IFLDNet m_Net;
    private IIdentManager m_IdentManager;
    /// <summary>
    /// Only ever set to true inside this class; resetting it is left to the caller through the
    /// setter.
    /// </summary>
    private bool m_NetWasModified;

    public NotifyHandlerMergeIdentOnly(IFLDNet net, IIdentManager identManager)
    {
      // Both dependencies are required up front, because UpdateSource uses them without further
      // checks.
      m_Net = net ?? throw new ArgumentNullException("net");
      m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
    }

    public bool NetWasModified
    {
      get
      {
        return m_NetWasModified;
      }
      set
      {
        m_NetWasModified = value;
      }
    }

    public void NotificationHandler(IIdentManagerCookie notificationCookie,
                                    NotificationType notificationType,
                                    ExtendedIdentChangeTypes extendedIdentChangeTypes,
                                    IIdentChanges identChanges)
    {
      if (notificationCookie == null)
      {
        throw new ArgumentNullException("notificationCookie");
      }

      // A null change set is ignored, and the map is applied only when it holds at least one
      // entry.
      if (identChanges != null)
      {
        IDictionary<int, int> oldRefIdToNewRefId = GetOldRefIdToNewRefIdDictionary(notificationCookie, identChanges);
        if (oldRefIdToNewRefId != null && oldRefIdToNewRefId.Count > 0)
        {
          UpdateSource(oldRefIdToNewRefId);
        }
      }
    }

    private static IDictionary<int, int> GetOldRefIdToNewRefIdDictionary(IIdentManagerCookie notificationCookie,
                                                                         IIdentChanges identChanges)
    {
      // Keys are deleted ref ids and values are the ident they were merged into; for example,
      // idents 7 and 9 merged into 4 give {7→4, 9→4}.
      IDictionary<int, int> result = new Dictionary<int,int>();
      IEnumerable<MergedIdents> mergedIdentsEnumerable = identChanges.GetMergedIdents(notificationCookie);
      foreach (var mergedIdent in mergedIdentsEnumerable)
      {
        if (mergedIdent.DeletedIdentRefId != null)
        {
          foreach (var deletedRefId in mergedIdent.DeletedIdentRefId)
          {
            // Dictionary.Add throws ArgumentException if the same deleted ref id appears in two
            // merges.
            result.Add(deletedRefId, mergedIdent.TargetIdentRefId);
          }
        }
      }

      return result;
    }

    private void UpdateSource(IDictionary<int, int> oldRefIdToNewRefId)
    {
      // Repeats the caller's check, so this method does nothing by itself when given an empty or
      // null map.
      if ((oldRefIdToNewRefId == null) || (oldRefIdToNewRefId.Count == 0))
      {
        return;
      }

      // Null labels and labels without an ident are skipped, so the RefId access below cannot hit
      // null.
      foreach (var label in m_Net.Labels.Values.Where((IFLDLabel label) => label?.Ident != null))
      {
        if (oldRefIdToNewRefId.TryGetValue(label.Ident.RefId, out int newIdentRefId))
        {
          // merge occurred
          IIdent newIdent = m_IdentManager.Get(newIdentRefId);
          // A target the ident manager cannot resolve is an error; the label is not left pointing
          // at the deleted ident.
          if (newIdent == null)
          {
            throw new NetException("Result of merged label is null.");
          }

          label.Ident = newIdent;
          NetWasModified = true;
        }
      }

      foreach (var reference in m_Net.References.Values.Where((IFLDReference reference) => reference?.Ident != null))
      {
        if (oldRefIdToNewRefId.TryGetValue(reference.Ident.RefId, out int newIdentRefId))
        {
          // merge occurred
          var newIdent = m_IdentManager.Get(newIdentRefId);
          if (newIdent == null)
          {
            throw new NetException("Result of merged reference is null.");
          }

          reference.Ident = newIdent;
          NetWasModified = true;
        }
      }

      // Instruction parts are matched by the ref id of their generic interface, and the
      // replacement must be an IInstruction.
      foreach (IFLDInstructionPart instructionPart in m_Net.Parts.Values.Where((IFLDPart part) => (part?.AsInstructionPart != null) && (part.AsInstructionPart.GenericInterface != null)))
      {
        if (oldRefIdToNewRefId.TryGetValue(instructionPart.GenericInterface.RefId, out int newIdentRefId))
        {
          // merge occurred
          IInstruction newIdent = (IInstruction)m_IdentManager.Get(newIdentRefId);
          if (newIdent == null)
          {
            throw new NetException("Result of merged instruction is null.");
          }

          instructionPart.GenericInterface = newIdent;
          NetWasModified = true;
        }
      }

      // A part that is also an instruction part is excluded here, so it is updated only once,
      // through its generic interface in the loop above.
      foreach (IFLDCallPart callPart in m_Net.Parts.Values.Where((IFLDPart part) => (part?.AsCallPart != null) && (part.AsInstructionPart == null) && (part.AsCallPart.BlockIF != null)))
      {
        if (oldRefIdToNewRefId.TryGetValue(callPart.BlockIF.RefId, out int newIdentRefId))
        {
          // merge occurred
          IBlockInterfaceInfo newIdent = (IBlockInterfaceInfo)m_IdentManager.Get(newIdentRefId);
          if (newIdent == null)
          {
            throw new NetException("Result of merged blockinterfaceinfo is null.");
          }

          callPart.BlockIF = newIdent;
          NetWasModified = true;
        }
      }
    }

    /// <summary>
    /// The handler holds no resources, so there is nothing to release.
    /// </summary>
    public void OnDispose()
    {
    }
  }
}
