using System.Collections.Generic;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The property view of the isochronous mode (of a controller or an interface): it reads and writes the business
    /// logic's properties through the BL service of the name given, which the derived controller disposes.
    /// </summary>
    public abstract class PnIsochronPvcBase : PropertyViewControllerBase
    {
        private const string BLServiceFactoryId = "Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory";

        protected PnIsochronPvcBase(IConfigBase configObject, string dialogId, IList<string> treeAnchors, string blServiceName)
            : base(configObject, string.Empty, dialogId, treeAnchors)
        {
            IBLServiceFactory factory = configObject?.HwcnBasicsFacade?.WorkingContext?.DlcManager.Load(BLServiceFactoryId) as IBLServiceFactory;
            BLService = factory?.GetBLService<IStatefulBehavior>(configObject, blServiceName);
        }

        /// <summary>The business logic of the object; null where no factory is loaded.</summary>
        protected IBLService BLService { get; }

        /// <summary>The rows of the isochronous-modules grid.</summary>
        protected IsoModulesViewDataBase IsoModulesGridViewData { get; set; }

        /// <summary>The rows of the isochronous-modules grid as the print of the page reads them; null while there is no grid.</summary>
        internal IsoModulesViewDataBase OverviewData => IsoModulesGridViewData;

        /// <summary>The isochronous-modules grid, once <see cref="CreateIsoModulesGrid"/> made it.</summary>
        protected IGrid IsoModulesGrid { get; private set; }

        /// <summary>Resolves the help tips of the grid's headings; made with the grid.</summary>
        protected ITipInfoProvider TipInfProvider { get; set; }

        /// <summary>Makes the grid over <see cref="IsoModulesGridViewData"/>: name and slot shown, the mode a check box.</summary>
        protected void CreateIsoModulesGrid()
        {
            var grid = new Grid();
            grid.Create();
            grid.Body.GridData = IsoModulesGridViewData;
            grid.Body.GridLayout.DefaultInputRow = false;
            grid.Body.SelectionManager.SelectionMode = SelectionMode.SingleCell;
            Column name = grid.AddColumn(IsoModulesViewDataBase.ColumnName);
            name.Painter = new StringCellPainter { Editable = Editable.ReadOnly };
            name.ReadOnly = true;
            Column slot = grid.AddColumn(IsoModulesViewDataBase.ColumnSlot);
            slot.Painter = new StringCellPainter { Editable = Editable.ReadOnly };
            slot.ReadOnly = true;
            Column isoMode = grid.AddColumn(IsoModulesViewDataBase.ColumnIsoMode);
            isoMode.Painter = new CheckBoxCellPainter();
            isoMode.ReadOnly = IsoModulesGridViewData == null || IsoModulesGridViewData.IsReadOnly;
            TipInfProvider = TipInfoProviderFactory.Create();
            TipInfProvider.Register(grid.ColumnHeader.ToolTipManager);
            IsoModulesGrid = grid;
            grid.DoOperation();
        }

        /// <summary>Reads the modules anew (the item business logic linked to the object's) and shows them.</summary>
        protected void ReloadIsoModules()
        {
            if (IsoModulesGridViewData == null)
            {
                return;
            }
            string itemName = IsoModulesGridViewData.ItemBLServiceName;
            IsoModulesGridViewData.Reload(BLService?.GetLinkedBLServiceList<IBLService>(itemName, itemName));
            RefreshGrid();
        }

        /// <summary>Has the grid show its rows' values again.</summary>
        protected void RefreshGrid()
        {
            IsoModulesGrid?.Rebuild();
        }

        /// <summary>Has the Ti and To inputs read their values and states again.</summary>
        protected virtual void RefreshTiToInputs()
        {
        }
    }
}
