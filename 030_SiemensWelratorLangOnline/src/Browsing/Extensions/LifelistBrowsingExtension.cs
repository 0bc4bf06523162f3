/*
 * Answers generic browser child queries for objects under a lifelist controller target by turning
 * each recognised relation into an update request on that target's online object browser. Attach
 * loads the required service provider and keeps its browsable converter and target info view, and
 * Detach clears them, so queries work only while the extension is attached. Every GetChildren path
 * that does not throw returns null, so this extension produces no children itself.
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
   /// Browsing extension providing root folders of life list
   /// </summary>
   internal class LifelistBrowsingExtension : DlcBase, IGenericBrowserBrowsingExtension
   {
      private IBrowsableConverter m_browsableConverter;
      private ITargetInfoProvider m_targetInfoProvider;

      protected override void Attach()
      {
         base.Attach();

         // The loaded object is cast to both IRequiredServiceProvider and ITargetInfoProvider
         // below, so it must implement both.
         IDlc requiredServiceProvider = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IRequiredServiceProvider") as IDlc;

         var serviceProvider = (IRequiredServiceProvider)requiredServiceProvider;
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

      bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
      {
         get
         {
            return false;
         }
      }

      IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
      {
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
         // Only a one-element array passes; an empty array or one with two names throws
         // NotSupportedException.
         if (relationNames.Rank != 1)
         {
            throw new NotSupportedException("LifelistBrowsingExtension does not support multiple relations");
         }
         if (relationNames.Length != 1)
         {
            throw new NotSupportedException("LifelistBrowsingExtension does not support multiple relations");
         }

         ISwControllerTarget onlineTarget;
         // A parent with no online target yields null, not an exception.
         if (!m_browsableConverter.TryConvertToOnlineTarget(parent, out onlineTarget))
         {
            return null;
         }
         IWorkingContext onlineWorkingContext = m_targetInfoProvider.GetWorkingContextOf(onlineTarget);
         // A convertible parent whose target lives outside a lifelist working context throws, so
         // callers must route only lifelist objects here.
         if (!WorkingContextScope.IsLifeList(onlineWorkingContext))
         {
            throw new WorkingContextException("the controller target of the parent object must be in lifelist working context!");
         }

         // Loaded on each call from the target's working context, so each lifelist target is
         // served by its own context's browser.
         IOnlineObjectBrowser objectBrowser = (IOnlineObjectBrowser)onlineWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.IOnlineObjectBrowser");

         return GetChildren(parent, relationNames, onlineTarget, objectBrowser);
      }

      #endregion
      private IBrowsableCollection GetChildren(IBrowsable parent, string[] relationNames, ISwControllerTarget onlineTarget, IOnlineObjectBrowser objectBrowser)
      {
         // Relation names match exactly and case-sensitively. For example, "LifelistTagTables"
         // requests a tag table update, while any other name, including the card reader folder
         // relations, does nothing.
         if (relationNames[0] == "OnlineIecplSystemFolders")
         {
            objectBrowser.RequestSystemFoldersUpdate(onlineTarget, parent);
         }
         else if (relationNames[0] == "LifelistBlocks")
         {
            objectBrowser.RequestOnlineBlocksUpdate(onlineTarget, parent);
         }
         else if (relationNames[0] == "LifelistTagTables")
         {
            objectBrowser.RequestOnlineTagTablesUpdate(onlineTarget, parent);
         }

         return null;
      }
   }
}
