/*
 * Builds the support objects the browsable grid asks for: initialization, columns, browsing and
 * tooltips, with no context menu or custom view data. The browsing and tooltip supports get the
 * UdaUiContext held at the time they are created, so replacing that property changes what supports
 * created afterwards see.
 */
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
	/// <summary>
	/// Factory to create the different browsable grid support classes for the udas editor.
  /// </summary>
	internal class UdasGridSupportFactory : AbstractSupportCreatorProvider
	{
    internal UdaUiContext UdaUiContext
    {
      get;set;
    }

    /// <summary>
    /// The context may be null; UdasBrowsingSupport then shows no rows.
    /// </summary>
    internal UdasGridSupportFactory(UdaUiContext uiContext)
    {
      UdaUiContext = uiContext;
    }

    protected override IInitializationSupport OnCreateInitializationSupport()
		{
			return new InitializationSupport();
		}

		protected override IContextMenuSupport OnCreateContextMenuSupport() 
		{
			return null;
		}

		protected override ICustomViewDataSupport OnCreateCustomViewDataSupport()
		{
			return null;
		}

		protected override IColumnSupport OnCreateColumnSupport()
		{
			return new UdasColumnSupport();
		}

    protected override IBrowsingSupport OnCreateBrowsingSupport()
		{
			return new UdasBrowsingSupport(UdaUiContext);
		}

    protected override IToolTipSupport OnCreateToolTipSupport()
		{
			return new UdasToolTipSupport(UdaUiContext);
		}
	}
}
