using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// Loader implementation class for the <see cref="SnapshotProvider"/>.
   /// </summary>
   internal class SnapshotProviderLoader : ServiceLoader
   {
      /// <summary>
      /// Gets the relation name which is supported.
      /// </summary>
      protected override string RelationName
      {
         get
         {
            return "SnapshotProvider";
         }
      }

      /// <summary>
      /// Fires the actual browsing.
      /// </summary>
      protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
      {
         // The parent browsable must expose its core object; the working context is taken from
         // that object's core service.
         ICoreObject childParent = parent.AccessService<ICoreObject>();
         IWorkingContext childParentWorkingContext = ((IWorkingContextProvider)childParent.GetCoreService(typeof(IWorkingContextProvider))).WorkingContext;

         IBrowsable child = new SnapshotProvider(parent, childParent, childParentWorkingContext);
         // Exactly one snapshot provider child is returned per parent.
         return new BrowsableCollection(new IBrowsable[] { child }, collectionBehavior);
      }
   }
}
