/*
 * Tells subscribers when the generic browser asks for the refresh-trigger relation on a classic
 * controller target. GetChildren never returns children; it only raises BrowsingRequested with the
 * converted classic target. It does so only when a handler is subscribed, the relation list
 * contains the trigger name, and the browsed object converts to a software controller target that
 * is a classic one.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.Browsing.Extensions
{
   /// <summary>
   /// The browsing extension for class onlineblocks.
   /// </summary>
   internal class ClassicProgramBlocksBrowsingExtension : DlcBase, IGenericBrowserBrowsingExtension, IClassicProgramBlocksBrowser
   {
      private IBrowsableConverter m_browsableConverter;

      public event Action<ISwControllerClassicTarget> BrowsingRequested;

      #region IGenericBrowserBrowsingExtension Members

      public bool SupportsMultiRelationQuery
      {
         get { return false; }
      }

      #endregion

      protected override void Attach()
      {
         base.Attach();
         var requiredServices = LoadDlc<IRequiredServiceProvider>("Siemens.Simatic.Lang.Online.RequiredServices.IRequiredServiceProvider");
         m_browsableConverter = requiredServices.GetBrowsableConverter();
      }

      protected override void Detach()
      {
         m_browsableConverter = null;
         base.Detach();
      }

      public IBrowsableCollection GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
         IBrowsableCollection targetCollection)
      {
         return targetCollection;
      }

      public IBrowsableCollection GetChildren(IBrowsable browsedObject, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
         BrowsableCollectionBehavior collectionBehavior)
      {
         if (browsedObject == null)
            throw new ArgumentNullException(nameof(browsedObject));
         if (relationNames == null)
            throw new ArgumentNullException(nameof(relationNames));
         // Copying the delegate before the null check keeps the invocation below from seeing a
         // handler list emptied by an unsubscribe in between.
         var browsingRequested = BrowsingRequested;
         if (browsingRequested == null)
               return null;

         const string CLASSIC_PROGRAM_BLOCKS_REFRESH_TRIGGER = "ClassicProgramBlocksRefreshTrigger";
         // Unlike the card reader and lifelist extensions, this one accepts any number of relation
         // names; the event fires once if the trigger name appears anywhere among them.
         if (relationNames.Contains(CLASSIC_PROGRAM_BLOCKS_REFRESH_TRIGGER))
         {
            ISwControllerTarget controllerTarget;
            if (m_browsableConverter.TryConvertToSwControllerTarget(browsedObject, out controllerTarget) && controllerTarget is ISwControllerClassicTarget)
               browsingRequested((ISwControllerClassicTarget) controllerTarget);
         }
         return null;
      }
   }
}
