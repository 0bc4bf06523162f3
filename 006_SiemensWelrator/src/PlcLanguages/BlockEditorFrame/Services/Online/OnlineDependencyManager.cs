/*
 * Keeps the offline/online comparison status objects of added blocks subscribed. Add fetches each
 * block's IOfflineOnlineStatus service and attaches a no-op StatusChanged handler. Clear detaches
 * that handler from every collected object and empties the list.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
   internal class OnlineDependencyManager
   {
      private readonly List<IOfflineOnlineStatus> m_StatusObjects = new List<IOfflineOnlineStatus>();
      /// <summary>
      /// One shared delegate instance, so the -= in Clear removes exactly the handler that Add
      /// attached.
      /// </summary>
      private readonly System.EventHandler<OfflineOnlineStatusEventArgs> m_EmptyEventHandler = (sender, e) => { };

      public OnlineDependencyManager()
      {
      }

      /// <summary>
      /// Adding the same block twice stores and subscribes its status object twice; Clear
      /// unsubscribes once per entry.
      /// </summary>
      public void Add(IBlock block)
      {
         IOfflineOnlineStatus os = GetCompareStatus(block);
         os.StatusChanged += m_EmptyEventHandler;
         m_StatusObjects.Add(os);
      }

      public void Clear()
      {
         foreach (IOfflineOnlineStatus os in m_StatusObjects)
         {
            os.StatusChanged -= m_EmptyEventHandler;
         }
         m_StatusObjects.Clear();
      }

      private IOfflineOnlineStatus GetCompareStatus(IBlock block)
      {
         return block.CoreObject.GetService<IOfflineOnlineStatus>();
      }
   }
}
