/*
 * Exposes a browsable collection as IDataBlock items by taking each browsable's core object and
 * turning it into its business-logic block through IecplUtilitiesFacade.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal class DataBlockCollection: BrowsableDataCollection<IDataBlock>
   {
      public DataBlockCollection(IBrowsableCollection collection)
         : base(collection)
      { }

      #region Protected Methods

      protected override IDataBlock GetData(IBrowsable browsable)
      {
         var coreObject = browsable.GetService<ICoreObject>();
         // The direct cast throws InvalidCastException if the returned block is not an IDataBlock;
         // a null result passes through as null.
         return (IDataBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject);
      }

      #endregion Protected Methods
   }
}
