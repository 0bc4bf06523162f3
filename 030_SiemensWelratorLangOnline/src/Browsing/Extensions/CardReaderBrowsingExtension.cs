/*
 * Answers generic browser child queries for objects that sit under a card reader controller
 * target. Attach loads the required service provider and keeps both its browsable converter and
 * its target info view, and Detach drops them. A child query converts the parent to an online
 * target, checks that the target's working context is a card reader one, loads the online object
 * browser from that context and dispatches on the single relation name. Three relation names
 * trigger update requests and return null, and two return the system data or force data folder.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Online.Browsing.Extensions
{
   /// <summary>
   /// Browsing extension providing root folders of Card Reader
   /// </summary>
   internal class CardReaderBrowsingExtension : DlcBase, IGenericBrowserBrowsingExtension
   {
      private IBrowsableConverter m_browsableConverter;
      private ITargetInfoProvider m_targetInfoProvider;

      protected override void Attach()
      {
         base.Attach();

         // The same loaded object is cast to both IRequiredServiceProvider and ITargetInfoProvider
         // below, so it must implement both; a missing interface throws InvalidCastException
         // during Attach.
         IDlc requiredServiceProvider = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IRequiredServiceProvider") as IDlc;

         IRequiredServiceProvider serviceProvider = (IRequiredServiceProvider)requiredServiceProvider;
         m_targetInfoProvider = (ITargetInfoProvider)requiredServiceProvider;
         m_browsableConverter = serviceProvider.GetBrowsableConverter();
      }

      protected override void Detach()
      {
         m_browsableConverter = null;
         m_targetInfoProvider = null;

         base.Detach();
      }

      #region IGenericBrowserBrowsingExtension Members

      /// <summary>
      /// Reported false; GetChildren accordingly rejects any relationNames array that does not hold
      /// exactly one entry.
      /// </summary>
      bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
      {
         get
         {
            return false;
         }
      }

      IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
      {
         // Adds nothing: the collection the generic browser already built is handed back
         // unchanged.
         return targetCollection;
      }

      IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
      {
         if (parent == null)
         {
            throw new ArgumentNullException(nameof(parent));
         }
         if (relationNames == null)
         {
            throw new ArgumentNullException(nameof(relationNames));
         }
         if (relationNames.Rank != 1)
         {
            throw new NotSupportedException("CardReaderBrowsingExtension does not support multiple relations");
         }
         if (relationNames.Length != 1)
         {
            throw new NotSupportedException("CardReaderBrowsingExtension does not support multiple relations");
         }

         ISwControllerTarget onlineTarget;
         // A parent that cannot be converted to an online target yields no children from this
         // extension rather than an error.
         if (!m_browsableConverter.TryConvertToOnlineTarget(parent, out onlineTarget))
         {
            return null;
         }
         IWorkingContext onlineWorkingContext = m_targetInfoProvider.GetWorkingContextOf(onlineTarget);
         // A convertible parent from any other working context throws WorkingContextException
         // instead of returning null.
         if (!WorkingContextScope.IsCardReader(onlineWorkingContext))
         {
            throw new WorkingContextException("the controller target of the parent object must be in card reader working context!");
         }

         // The object browser is loaded from the target's own working context, not from this
         // extension's, so calls reach the card reader context's instance.
         IOnlineObjectBrowser objectBrowser = (IOnlineObjectBrowser)onlineWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.IOnlineObjectBrowser");

         return GetChildren(parent, relationNames, onlineTarget, objectBrowser);
      }


      #endregion
      private IBrowsableCollection GetChildren(IBrowsable parent, string[] relationNames, ISwControllerTarget onlineTarget, IOnlineObjectBrowser objectBrowser)
      {
         // Comparison is exact and case-sensitive. For example, "CardReaderBlocks" calls
         // RequestOnlineBlocksUpdate and then falls through to return null, while an unknown name
         // returns null without any call.
         if (relationNames[0] == "EpromIecplSystemFolders")
         {
            objectBrowser.RequestSystemFoldersUpdate(onlineTarget, parent);
         }
         else if (relationNames[0] == "CardReaderBlocks")
         {
            objectBrowser.RequestOnlineBlocksUpdate(onlineTarget, parent);
         }
         else if (relationNames[0] == "CardReaderTagTables")
         {
            objectBrowser.RequestOnlineTagTablesUpdate(onlineTarget, parent);
         }
         else if (relationNames[0] == "OnlineSystemDataVirtualFolderRelation")
         {
            return objectBrowser.GetSystemDataFolder(onlineTarget, parent);
         }
         else if (relationNames[0] == "OnlineForceDataVirtualFolderRelation")
         {
            return objectBrowser.GetForceDataFolder(onlineTarget, parent);
         }
         return null;
      }

   }
}
