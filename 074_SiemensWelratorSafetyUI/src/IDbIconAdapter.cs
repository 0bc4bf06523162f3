using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// This is the adapter between the IDB databinding and the RTG.
	/// </summary>
	internal class IdbIconAdapter : IconToBlockAdapterBase
  {
    #region private fields
    /// <summary>
    /// property adapter depending
    /// </summary>
    private IPropertyAdapter m_MainSafetyAdapter = null;

    /// <summary>
    /// runtimegroup used for background check
    /// </summary>
    private readonly IFRuntimegroup m_FRuntimeGroup = null;

    /// <summary>
    /// is icon ok
    /// </summary>
    private bool m_IsOk = false;
    #endregion

    #region constructor
    /// <summary>
		/// The constructor.
		/// </summary>
    /// <param name="relatedBlockAdapter">see IconToBlockAdapterBase</param>
    /// <param name="name">see IconToBlockAdapterBase</param>
    /// <param name="iconService">see IconToBlockAdapterBase</param>
    /// <param name="iconSize">see IconToBlockAdapterBase</param>
		/// <param name="mainSafetyAdapter">The main safety block adapter instance.</param>
    /// <param name="fRuntimeGroup">The failsafe runtimegroup instance of this adapter needed for background operations</param>
    internal IdbIconAdapter(IPropertyAdapter relatedBlockAdapter, string name, IIconService iconService, System.Drawing.Size iconSize, IPropertyAdapter mainSafetyAdapter, IFRuntimegroup fRuntimeGroup)
      : base(relatedBlockAdapter, name, iconService, iconSize)
		{
      // Both arguments are required, because validity is evaluated right away and the adapter
      // subscribes to change events.
      if (null == mainSafetyAdapter)
      {
        throw new ArgumentNullException("mainSafetyAdapter");
      }
      if (null == fRuntimeGroup)
      {
        throw new ArgumentNullException("fRuntimeGroup");
      }
      // set fields
      this.m_MainSafetyAdapter = mainSafetyAdapter;
      // Validity is computed before the handler is attached, so the first state is known without
      // waiting for a change.
      this.m_FRuntimeGroup = fRuntimeGroup;
      // check fRtg validity
      CheckRuntimegroupValidity();
      // attach eventhandler for property adapter changes
      this.m_MainSafetyAdapter.PropertyChanged += MainSafetyAdapterChanged;
    }
    #endregion

    #region IPropertyAdapter
    /// <summary>
    /// Browsable status of this adapter is depended on the browsable status of base adapter and the runtimegroup has a main safety block
    /// </summary>
		public override bool Browsable
		{
			// Hidden whenever the runtime group is invalid or lacks a valid main safety block,
			// even if the base adapter is browsable.
			get
			{
        // depends on being valid + base browsable status
				return this.m_IsOk && base.Browsable;
			}
    }
		#endregion

    #region DisposeHandling
    /// <summary>
    /// To dispose function called by the Dispose function of the base class.
    /// </summary>
    protected override void ToDispose()
    {
      // detach eventhandler
      if (null != this.m_MainSafetyAdapter)
      {
        // Detaching releases the reference from the main safety adapter back to this adapter; the
        // field is cleared so a second dispose skips this.
        this.m_MainSafetyAdapter.PropertyChanged -= MainSafetyAdapterChanged;
        this.m_MainSafetyAdapter = null;
      }
    }
    #endregion

    #region private helper functions
    /// <summary>
    /// adapter change detected -> check fRtg again
    /// </summary>
    /// <param name="sender">sender adapter</param>
    /// <param name="e">event args</param>
    private void MainSafetyAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      // check validity
      CheckRuntimegroupValidity();
      // fire browsable event
      this.FireBrowsableEvent();
    }

    /// <summary>
    /// check the runtimegroup validity
    /// </summary>
    private void CheckRuntimegroupValidity()
    {
      // background operations -> runtimegroup valid, safety block valid
      this.m_IsOk = this.m_FRuntimeGroup.IsValid && this.m_FRuntimeGroup.HasValidMainSafety;
    }
    #endregion  
  }
}
