using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using RolloutInfo = Siemens.Automation.UI.Controls.RolloutInfo;
using ToolTipInfo = Siemens.Automation.UI.Controls.ToolTipInfo;
using Control = System.Windows.Forms.Control;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// Provides tooltips.
  /// </summary>
  internal class TipProvider : IDisposable
  {
    /// <summary>
    /// field for <see cref="T:TipInfoProvider"/>.
    /// </summary>
    private TipInfoProvider m_TipInfoProvider;

    /// <summary>
    /// The resource type is used to make sure the mls lookup works
    /// correctly with all currently registered/loaded mls assemblies.
    /// </summary>
    private readonly Type m_ResourceType;

    /// <summary>
    /// The rollouts.
    /// </summary>
    private Dictionary<Control, RolloutInfo> m_RolloutInfos;

    /// <summary>
    /// The tooltip infos.
    /// </summary>
    private Dictionary<Control, ToolTipInfo> m_TooltipInfos;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:TipInfoProvider"/> class.
    /// </summary>
    /// <param name="resourceType">Type of the MLS-Resource.</param>
    public TipProvider(Type resourceType)
    {
      // All four fields are set here. Dispose and the register methods rely on none of them being
      // null.
      m_TipInfoProvider = new TipInfoProvider();
      m_ResourceType = resourceType;
      m_TooltipInfos = new Dictionary<Control, ToolTipInfo>();
      m_RolloutInfos = new Dictionary<Control, RolloutInfo>();
    }

    /// <summary>
    /// Releases the resources, that were used by this instance. 
    /// This Method must be called, to avoid tooltips to be displayed after 
    /// the view was destroyed.
    /// </summary>
    public void Dispose()
    {
      // Rollouts are hidden before the provider is disposed, so no error tip stays on screen after
      // the view closes.
      UnregisterAllRollouts();

      UnregisterAllTooltips();

      if (m_TipInfoProvider != null)
        {
        m_TipInfoProvider.Dispose();
        // Setting the field to null lets a second call skip the provider. Register must not be
        // called after this.
        m_TipInfoProvider = null;
      }
    }

    #region public Interface ToolTipInfo

    /// <summary>
    /// Registers the tooltip.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <param name="resourceId">The resource ID.</param>
    public void Register(Control control, string resourceId)
    {
      // The text is looked up through m_ResourceType, so resourceId must be a key in that resource
      // assembly.
      ToolTipInfo toolTipInfo = CreateBasicTooltip(m_ResourceType, resourceId);
      RegisterTooltip(toolTipInfo, control);
    }

    /// <summary>
    /// Register compound ToolTipInfo
    /// </summary>
    /// <param name="control"></param>
    /// <param name="firstResourceId"></param>
    /// <param name="helpId"></param>
    public void Register(Control control, string firstResourceId, string helpId)
    {
      // The helpId lets the tooltip cascade into online help beneath the first text.
      ToolTipInfo toolTipInfo = CreateCascadedTooltip(m_ResourceType, firstResourceId, helpId);
      RegisterTooltip(toolTipInfo, control);
    }

    /// <summary>
    /// Creates the basic tooltip.
    /// </summary>
    /// <param name="resourceType">Type of the MLS-Resource.</param>
    /// <param name="resourceId">The resource id.</param>
    /// <returns>.NET tooltip.</returns>
    private ToolTipInfo CreateBasicTooltip(Type resourceType, string resourceId)
    {
      // 0 represents default value --> no settting
      return new ToolTipInfo(new MultiLanguageString(resourceId, resourceType), (TipInfo)null, 0);
    }

    /// <summary>
    /// Creates the cascaded tooltip.
    /// </summary>
    /// <param name="resourceType">Type of the resource.</param>
    /// <param name="firstResourceId">The first resource id.</param>
    /// <param name="helpId">The help id.</param>
    /// <returns>.NET tooltip.</returns>
    private ToolTipInfo CreateCascadedTooltip(Type resourceType, string firstResourceId, string helpId) 
    {
      return new ToolTipInfo(new MultiLanguageString(firstResourceId, resourceType), helpId) {ToolTipWidth=0};
    }

    /// <summary>
    /// Registers the tooltip.
    /// </summary>
    /// <param name="toolTipInfo">The tool tip info.</param>
    /// <param name="control">The control.</param>
    private void RegisterTooltip(ToolTipInfo toolTipInfo, Control control)
    {
      // Attach to the control first, then register with the provider, then record it. A control
      // may be registered only once, because Dictionary.Add throws on a duplicate key.
      toolTipInfo.SetToolTip(control);
      m_TipInfoProvider.Register(toolTipInfo);
      m_TooltipInfos.Add(control, toolTipInfo);
    }

    /// <summary>
    /// Unregister all tooltips.
    /// </summary>
    private void UnregisterAllTooltips()
    {
      if (m_TooltipInfos == null)
      {
        return;
      }
      foreach (ToolTipInfo toolTip in m_TooltipInfos.Values)
      {
        UnregisterTooltip(toolTip);
      }
      // The fields holding theTings are not released but clear.
      m_TooltipInfos.Clear();
      // The tooltip map is set to null after this, so Register and ChangeToolTipText cannot be
      // used once Dispose has run.
      m_TooltipInfos = null;
    }

    /// <summary>
    /// Unregister tooltip.
    /// </summary>
    /// <param name="toolTip">The tool tip.</param>
    private void UnregisterTooltip(ToolTipInfo toolTip)
    {
      m_TipInfoProvider.Unregister(toolTip);
    }

    #endregion

    #region public Interface RolloutInfo

    /// <summary>
    /// CreateRolloutInfo.
    /// </summary>
    /// <param name="resId">resource id of error text.</param>
    /// <returns>A RolloutTip with hard error.</returns>
    public RolloutInfo CreateRolloutInfo(string resId)
    {
      return new RolloutInfo(new MultiLanguageString(resId, m_ResourceType), ErrorState.Hard);
    }

    /// <summary>
    /// Shows hard error indication.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <param name="ri">The RolloutInfo.</param>
    public void ShowHardErrorIndication(Control control, RolloutInfo ri)
    {
      // Registering again replaces the earlier rollout, so each control keeps at most one entry.
      if (!m_RolloutInfos.ContainsKey(control))
      {
        m_RolloutInfos.Add(control, ri);
      } 
      else
      {
        m_RolloutInfos.Remove(control);
        m_RolloutInfos.Add(control, ri);
      }
      // The error colour comes from the current theme each time, so a theme switch applies to the
      // next indication.
      control.BackColor = ThemeManager.Instance.GetTheme().Color.RolloutErrorInput;
      ri.ShowRollOutTip(control);
    }

    /// <summary>
    /// ShowSoftErrorIndication.
    /// For this kind of errors no rollouts are added.
    /// </summary>
    /// <param name="control">The control to be marked as errornous.</param>
    public void ShowSoftErrorIndication(Control control)
    {
      // Only the background is coloured; there is no rollout entry, so Hide methods find nothing
      // displayed for this control.
      control.BackColor = ThemeManager.Instance.GetTheme().Color.RolloutErrorInput;
    }

    /// <summary>
    /// Hides the error indication.
    /// </summary>
    /// <param name="control">The control.</param>
    public void HideHardAndSoftErrorIndication(Control control)
    {
      // Adds an empty placeholder so the lookup below cannot throw. A control that never had an
      // error therefore gains an entry.
      if (!m_RolloutInfos.ContainsKey(control))
      {
        m_RolloutInfos.Add(control, new RolloutInfo());
      }
      RolloutInfo ri = m_RolloutInfos[control];
      // Color.Empty makes the control take its parent's background again, which undoes the soft
      // and hard colouring.
      control.BackColor = System.Drawing.Color.Empty;
      if (ri.IsDisplayed)
      {
        ri.HideRollOutTip();
      }
    }

    /// <summary>
    /// HideHardErrorIndication.
    /// </summary>
    /// <param name="control">The control.</param>
    public void HideHardErrorIndication(Control control)
    {
      // Same placeholder rule as above. The background colour is left as it is, so any soft
      // indication stays.
      if (!m_RolloutInfos.ContainsKey(control))
      {
        m_RolloutInfos.Add(control, new RolloutInfo());
      }
      RolloutInfo ri = m_RolloutInfos[control];
      if (ri.IsDisplayed)
      {
        ri.HideRollOutTip();
      }
    }

    /// <summary>
    /// UnregisterAllRollouts.
    /// </summary>
    private void UnregisterAllRollouts()
    {
      if (m_RolloutInfos != null)
      {
        foreach (RolloutInfo rolloutInfo in m_RolloutInfos.Values)
        {
          // Placeholders and replaced entries are skipped unless they are still on screen.
          if (rolloutInfo != null && rolloutInfo.IsDisplayed)
          {
            rolloutInfo.HideRollOutTip();
          }
        }
        // field holding m_RolloutInfos isn't realeased but cleared
        m_RolloutInfos.Clear();
        m_RolloutInfos = null;
      }
    }
    #endregion

    /// <summary>
    /// Changes the text of provided control.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <param name="newText">The new text.</param>
    public void ChangeToolTipText(Control control, string newText)
    {
      // Get corresponding tooltip and set new text
      ToolTipInfo toolTipInfo = GetToolTipInfoForControl(control);
      // Compares against the current text so an unchanged text does not trigger a property set. A
      // control without a registered tooltip is ignored.
      if (toolTipInfo != null && toolTipInfo.ToolTipStandardText.ToString() != newText)
      {
        toolTipInfo.ToolTipStandardText = (MultiLanguageString)newText;
      }
    }

    /// <summary>
    /// Returns tooltip information corresponding to the provided control.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <returns>
    /// Tooltip information of <paramref name="control"/>.
    /// </returns>
    private ToolTipInfo GetToolTipInfoForControl(Control control)
    {
      ToolTipInfo toolTipInfo;
      // A null control returns null instead of letting TryGetValue throw.
      if (control == null || !m_TooltipInfos.TryGetValue(control, out toolTipInfo))
      {
        return null;
      }
      return toolTipInfo;
    }

    }
}
