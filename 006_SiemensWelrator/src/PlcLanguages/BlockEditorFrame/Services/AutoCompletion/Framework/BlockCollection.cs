/*
 * Exposes a browsable collection as IBlock items by taking each browsable's core object and
 * turning it into its business-logic block through IecplUtilitiesFacade.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal class BlockCollection : BrowsableDataCollection<IBlock>
   {
      public BlockCollection(IBrowsableCollection collection)
         : base(collection)
      { }

      #region Protected Methods

      protected override IBlock GetData(IBrowsable browsable)
      {
         var coreObject = browsable.GetService<ICoreObject>();
         // The direct cast throws InvalidCastException if the returned block is not an IBlock; a
         // null result passes through as null.
         return (IBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject);
      }

      #endregion Protected Methods
   }
}
