/*
 * Exposes a browsable collection as IBLTag items by asking each browsable for its IBLTag service;
 * counting, indexing, enumeration and disposal come from BrowsableDataCollection.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal class BLTagCollection : BrowsableDataCollection<IBLTag>
   {
      public BLTagCollection(IBrowsableCollection collection)
         : base(collection)
      { }

      #region Protected Methods

      protected override IBLTag GetData(IBrowsable browsable)
      {
         // No cast or conversion is applied: the service object itself becomes the item.
         return browsable.GetService<IBLTag>();
      }

      #endregion Protected Methods
   }
}
