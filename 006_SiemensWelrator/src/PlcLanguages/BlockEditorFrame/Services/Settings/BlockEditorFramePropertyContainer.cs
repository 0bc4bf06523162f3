namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using Automation.Basics;
	using Automation.Basics.DataBinding;
	using Automation.Persistence;
	using BlockEditorFrame.Utilities;
  using Automation.FrameApplication.SettingsEditor;
  using System.Linq;

  /// <summary>
  /// this class defines the container for settings which support notification on changes
  /// </summary>
  public class BlockEditorFramePropertyContainer : FramePropertyContainerBase, IPropertyViewControlInfoProvider
	{
		private const string c_GeneralPrintZoomPropertyName = "Welrator/Lang/Frame/FLG/PrintScalePercentage";
    private const string c_SearchTextPropertyName = "Welrator/Lang/Frame/Instructions/SearchText";

    private FramePropertyAdapter m_GeneralPrintZoomAdapter;
    private FramePropertyAdapter m_SearchTextAdapter;

    /// <summary>
    /// Gets name string for the instruction SearchText settings adapters value.
    /// </summary>
    public static string SearchTextAdapterPropertyName
    {
      get { return c_SearchTextPropertyName; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockEditorFramePropertyContainer"/> class.
    /// </summary>
    public BlockEditorFramePropertyContainer()
    {
    }

    #region IPropertyViewControlInfoProvider Members

    IDictionary<string, object> IPropertyViewControlInfoProvider.GetTargetObjects()
    {
      var blockEditorFramePropertyContainers = new Dictionary<string, object>
      {
          {
              typeof (BlockEditorFramePropertyContainer).ToString(), this
          },
      };
      return blockEditorFramePropertyContainers;
    }

    #endregion

    /// <summary>
    /// Identifies if the container is available at the moment using provided <see cref="IWorkingContext"/>
    /// </summary>
    /// <param name="workingContext">context working against</param>
    /// <returns>true, if all preconditions fulfilled</returns>
    public override bool Attach(IWorkingContext workingContext)
    {
      if (!base.Attach(workingContext))
      {
        return false;
      }
        // The allowed print zoom values, in percent; the limits below come from them, so the range
        // is 10 to 400.
        int[] preferedScaleValues = { 10, 25, 50, 75, 100, 125, 150, 200, 400 };
      m_GeneralPrintZoomAdapter = new FrameLimitedPropertyAdapter(c_GeneralPrintZoomPropertyName, new PropertyInt32PercentageConverter(preferedScaleValues.Select(v => v.ToString()).ToArray()), preferedScaleValues.Min(), preferedScaleValues.Max());
      // The handler is wired before the stored value is loaded, so loading it also writes it
      // straight back to the settings service.
      m_GeneralPrintZoomAdapter.PropertyChanged += GeneralPrintZoomAdapter_PropertyChanged;
      m_GeneralPrintZoomAdapter.PropertyValue = SettingsService.GetValue<int>(m_GeneralPrintZoomAdapter.PropertyName);

      // The search text adapter is not connected to the settings service, so its value is not
      // persisted.
      m_SearchTextAdapter = new FramePropertyAdapter(c_SearchTextPropertyName, new StringConverter());
			return true;
		}

		private void GeneralPrintZoomAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			SettingsService.SetValue(this.m_GeneralPrintZoomAdapter.PropertyName, (int)m_GeneralPrintZoomAdapter.PropertyValue);
		}

		/// <summary>
		/// Gets list of the property names
		/// </summary>
		public override IList<string> Properties
		{
			get
      {
        // A new array is returned on each call, so callers cannot change the property list.
        return new string[] { c_GeneralPrintZoomPropertyName, c_SearchTextPropertyName };
      } 
		}

		/// <summary>
		/// Returns the <see cref="IPropertyAdapter"/> for a property with the given name or
		/// <c>null</c> if such a property does not exist.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>Returns the <see cref="IPropertyAdapter"/> for a property with the given name or
		/// <c>null</c> if such a property does not exist.</returns>
		public override IPropertyAdapter this[string name]
		{
			get
			{
				switch (name)
				{
					case c_GeneralPrintZoomPropertyName:
						return m_GeneralPrintZoomAdapter;
          case c_SearchTextPropertyName:
            return m_SearchTextAdapter;
            // Unknown names, and any name looked up before Attach succeeds, yield null.
            default:
						return null;
				}
			}

		}
	}
}
