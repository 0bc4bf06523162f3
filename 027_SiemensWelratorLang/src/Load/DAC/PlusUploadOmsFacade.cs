/*
 * Wraps an OMS plus factory that reads program data from an online PLC during upload and reports
 * OMS errors through the factory's error handling. The public constructor builds the factory from
 * the domain service connection, or from the load connection's own client session when a card
 * reader slot is set, and wires feedback to the offline target's message cell. The internal
 * constructor takes a ready factory. Dispose releases the factory and clears it, after which
 * TryGetIdentEsFromProxyObject returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online.RidService;


namespace Siemens.Welrator.Lang.Load.DAC
{
   internal class PlusUploadOmsFacade : DACInternal.IPlusUploadOmsFacade, IDisposable, UILInternal.IPlusUploadErrorReporter
   {
      private OMSpFactory m_OmspFactory;

      private readonly ILoadConnectionDecorator m_LoadConnection;

      private readonly IRidService m_RidService;


      public PlusUploadOmsFacade(ILoadConnectionDecorator loadConnection, IWorkingContext workingContext, IRidService ridService, IMessagePathFactory messagePathFactory)
      {
         m_LoadConnection = loadConnection;
         m_RidService = ridService;
         Init(workingContext,messagePathFactory);
      }

      internal PlusUploadOmsFacade(ILoadConnectionDecorator loadConnection, IRidService ridService, OMSpFactory omSpFactory)
      {
         m_LoadConnection = loadConnection;
         m_RidService = ridService;
         m_OmspFactory = omSpFactory;
      }

      /// <summary>
      /// Without a card reader slot, the client session comes from the domain service connection,
      /// which the cast requires to be an IOMSConnection, and the factory gets false. With a slot,
      /// the factory uses the decorator's ClientSession and gets true.
      /// </summary>
      private void Init(IWorkingContext workingContext, IMessagePathFactory messagePathFactory)
      {
         if(m_LoadConnection.CardReaderSlot == null)
         {
             m_OmspFactory = new OMSpFactory(((IOMSConnection)m_LoadConnection.DomainServiceLoadConnection.Connection).ClientSession, workingContext, m_LoadConnection?.OfflineTarget, false);
         }
         else
         {
             m_OmspFactory = new OMSpFactory(m_LoadConnection.ClientSession, workingContext, m_LoadConnection.OfflineTarget, true);
         }
         
         var PLInfoMessageCell = messagePathFactory.GetMessageCell(m_LoadConnection.OfflineTarget);
         var feedbackPLInfoPath = messagePathFactory.FeedbackContext;

         // Later ShowError calls in this class go through this error handling, which reports to
         // the feedback context and the offline target's message cell.
         m_OmspFactory.ErrorHandling.InitFeedbackService(feedbackPLInfoPath, PLInfoMessageCell);
      }

      public void ShowError(bool isLastMessage)
      {
         m_OmspFactory.ErrorHandling.ShowError(default(Error), null, isLastMessage);
      }

      public bool TryGetIdentEsFromProxyObject(ICoreObject onlineEsObject, out byte[] identES)
      {
         // identES starts as an empty array, so the false returns that happen before any OMS read
         // leave callers an empty array rather than null.
         identES = new byte[0];
         if (m_OmspFactory == null)
         {
            return false;
         }
         GuardedObject guardObjPlcProgram = m_OmspFactory.GetGuardedObjectPLCProgram();
         // A guard with no guarded object means there is no program to query; release the guard
         // and return.
         if (guardObjPlcProgram.ObjectGuarded == null)
         {
            guardObjPlcProgram.Dispose();
            return false;
         }
         using (guardObjPlcProgram)
         {
            uint rid;
            if (m_RidService != null)
            {
               // The RID service gives the block's RID, which becomes the OMS id used to find the
               // object under the program object.
               rid = (uint)m_RidService.GetBlockRid(onlineEsObject);
            }
            else
            {
               return false;
            }
            
            GuardedObject guardObjEs = null;
            Error error = guardObjPlcProgram.ObjectGuarded.GetObjectFromID(rid, ref guardObjEs);


            // Each OMS failure is shown as a last message and ends in false; the value object is
            // disposed on both the failure and success paths.
            if (error.Failed)
            {
               m_OmspFactory.ErrorHandling.ShowError(error, null, true);
               return false;
            }
            
            using (guardObjEs)
            {
               Value value = new Value();
               error = guardObjEs.ObjectGuarded.GetVariable(new Aid(2449u), (IValue)value);
               if (error.Failed)
               {
                  value.Dispose();
                  m_OmspFactory.ErrorHandling.ShowError(error, null, true);
                  return false;
               }
               error = value.GetValue(ref identES);
               value.Dispose();
               if (error.Failed)
               {
                  m_OmspFactory.ErrorHandling.ShowError(error, null, true);
                  return false;
               }
            }
            return true;
         }
      }

      public bool PlcProgramContainsUdts()
      {
         using (GuardedObject plcProgram = m_OmspFactory.GetGuardedObjectPLCProgram())
         {
            if (plcProgram == null)
            {
               return false;
            }
            List<Siemens.Automation.OMSPlus.Managed.Object> childObjects = OmsPlusBlockUtilities2.GetChildObjects(plcProgram.ObjectGuarded);
            // A child counts as a UDT only by its class object name; for a null child the
            // null-conditional check yields null, so it never matches.
            return childObjects.Any(childObject => childObject?.ClassObject.Name == "UDT");
         }
      }




      public Version GetOnlineESVersion()
      {
         byte[] VersionArray = new byte[4];
         Error error;
         // With a card reader slot, the version is read from the object with RID 1 under the proxy
         // root, and its guard is released whether or not the read succeeded. Without a slot, it
         // is read from the client session.
         if (m_LoadConnection.CardReaderSlot != null)
         {
            GuardedObject go = null;
            Rid rid = new Rid(1);
            error = m_LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(rid.RID, ref go);
            if (error.Succeeded)
            {
               error = OmsPlusBlockUtilities.GetESVersion(go, ref VersionArray);
            }
            go?.ReleaseGuard();
         }
         else
         {
            error = OmsPlusBlockUtilities.GetESVersion(m_LoadConnection.ClientSession, ref VersionArray);
         }
         
         if(error.Succeeded)
         {
            // The four bytes map in order to major, minor, build and revision, so {2, 9, 0, 1}
            // becomes 2.9.0.1.
            return new Version(VersionArray[0], VersionArray[1], VersionArray[2], VersionArray[3]);
         }
         else
         {
            m_OmspFactory.ErrorHandling.ShowError(error, null, false);
         }

         // After a failure, the error is shown as not the last message, and the result has major
         // version 10 with the other parts taken from the array.
         return new Version(10, VersionArray[1], VersionArray[2], VersionArray[3]);
      }

      public void Dispose()
      {
         m_OmspFactory?.Dispose();
         m_OmspFactory = null;
      }
   }
}
