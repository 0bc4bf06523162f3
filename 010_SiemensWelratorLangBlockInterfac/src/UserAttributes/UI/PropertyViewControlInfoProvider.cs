/*
 * Supplies the udas grid shown in a property view. GetTargetObjects builds a UdaUiContext from the
 * selected object's IMember and maps the name "UdasGridControl" to this provider. When the host
 * then hands over a control with that name, OnCreate builds the grid from the stored context and
 * adds it. While the grid lives, UDA changes on the member rebuild it, and disposing the grid
 * removes that handler. If no context has been stored, the browsing support yields no rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
	/// <summary>
	/// Implementation of property view control info provider for udas.
	/// </summary>
	internal sealed class PropertyViewControlInfoProvider : DlcBase, IPropertyViewControlInfoProviderEx
	{
		private Grid _grid;
		private UdasGridSupportFactory _gridSupportFactory;

		internal UdaUiContext UdaUiContext
		{
			get;
			set;
		}

		public void OnCreate(Control control)
		{
			// Controls of another type, or with another name, are left untouched.
			CustomLayoutUserControl customLayoutControl = control as CustomLayoutUserControl;
			if(customLayoutControl != null && customLayoutControl.Name.Equals("UdasGridControl"))
			{
				Grid gridControl = CreateControl();
				customLayoutControl.Controls.Add(gridControl);
			}
		}

		private Grid CreateControl()
		{
			_gridSupportFactory = new UdasGridSupportFactory(UdaUiContext);
			// This call and the update in OnMemberChanged both ask for every grid feature except
			// the row header. The same factory is reused, so updates see the same UdaUiContext.
			_grid = BrowsableGridCreator.CreateGrid( WorkingContext, _gridSupportFactory, Supports.All &~ Supports.RowHeader );
			_grid.Dock = DockStyle.Fill;

			_grid.Disposed += new EventHandler(OnGridDisposed);
      _grid.Body.ToolTipManager.ToolTipInfoRequest += new EventHandler<GridToolTipInfoEventArgs>(ToolTipInfoRequestHandler);

			// Subscribing is skipped when no member was selected; OnGridDisposed applies the same
			// check before unsubscribing.
			if(UdaUiContext?.Member != null)
				UdaUiContext.Member.MemberView.Changed += OnMemberChanged;

			return _grid;
		}

		private void OnGridDisposed(object sender, EventArgs e)
		{
			if(UdaUiContext?.Member != null)
				UdaUiContext.Member.MemberView.Changed -= OnMemberChanged;
		}

    private void ToolTipInfoRequestHandler(object sender, ToolTipInfoEventArgs e)
    {
      if (e == null)
      {
        throw new ArgumentNullException("e", "ToolTipInfoRequestHandler(): ToolTipInfoEventArgs are null");
      }

      // Mouse-over tooltips are cancelled; tooltips raised for other reasons pass through.
      if (e.Reason == ToolTipReason.MouseOver)
      {
        e.Cancel = true;
      }
    }

		public void OnMemberChanged(object sender, ChangedEventArgs changedEventArgs)
		{
			// Only changes that include the UDA property rebuild the grid; other member edits are
			// ignored.
			if (MemberUtilities.Has(changedEventArgs.ChangedProperty, MemberProperty.UDA))
			{
				BrowsableGridCreator.UpdateGrid(_grid, WorkingContext, _gridSupportFactory, Supports.All & ~Supports.RowHeader);
			}
		}

		IReadOnlyDictionary<string, object> IPropertyViewControlInfoProviderEx.GetTargetObjects(object selectedObject, PropertyPageConfiguration propertyPageConfiguration)
		{
			// The selected object is asked for its IMember service, and the read-only flag comes
			// from the page configuration.
			var selectedMember = selectedObject.GetService<IMember>();
			UdaUiContext = new UdaUiContext(WorkingContext, selectedMember, propertyPageConfiguration.ShowReadOnly);
			
			// The key matches the control name OnCreate looks for.
			PEDictionary<string, object> dictionary = new PEDictionary<string, object> { {"UdasGridControl", this}};
			return dictionary;
		}
	}
}
