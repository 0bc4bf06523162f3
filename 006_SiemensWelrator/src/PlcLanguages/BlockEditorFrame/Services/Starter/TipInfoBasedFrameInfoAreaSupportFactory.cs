namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  using System;
  using System.Collections.Generic;
  using Automation.Basics.FormattedText.Model;
  using Automation.CommonServices;
  using Automation.FrameApplication.WindowManager.FrameInfoArea;

  /// <summary>
  /// Defines the frame info factory containing the provided tip information.
  /// </summary>
  internal sealed class TipInfoBasedFrameInfoAreaSupportFactory : IFrameInfoAreaSupportFactory
  {
    private readonly TipInfo m_TipInfo;
    private readonly int m_Priority;
    private readonly IDictionary<string, ILocationNavigator> m_LocationNavigators;
    /// <summary>
    /// Default rank used by the two-argument constructor; it equals the know-how-protected message
    /// rank.
    /// </summary>
    private const int c_Priority = 310;

    #region ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="TipInfoBasedFrameInfoAreaSupportFactory"/> class.
    /// </summary>
    /// <param name="tipInfo">The <see cref="TipInfo" /> to provide.</param>
    /// <param name="priority">The priority.</param>
    /// <param name="locationNavigators">Location navigators used for code display.</param>      
    public TipInfoBasedFrameInfoAreaSupportFactory(TipInfo tipInfo, int priority, IDictionary<string, ILocationNavigator> locationNavigators)
    {
      // Both checks run at construction, so Create can pass these fields on unchecked.
      if (tipInfo == null)
      {
        throw new ArgumentNullException("tipInfo");
      }

      if (locationNavigators == null)
      {
        throw new ArgumentNullException("locationNavigators");
      }

      m_TipInfo = tipInfo;
      // The priority is not range-checked; any int, including the unknown fallback of 9999, is
      // accepted.
      m_Priority = priority;
      // The dictionary is kept by reference, so changes made by the caller later are seen by every
      // banner created afterwards.
      m_LocationNavigators = locationNavigators;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TipInfoBasedFrameInfoAreaSupportFactory"/> class.
    /// </summary>
    /// <param name="tipInfo">The <see cref="TipInfo" /> to provide.</param>
    /// <param name="locationNavigators">Location navigators used for code display.</param>
    public TipInfoBasedFrameInfoAreaSupportFactory(TipInfo tipInfo, IDictionary<string, ILocationNavigator> locationNavigators)
      : this(tipInfo, c_Priority, locationNavigators)
    {
    }
    #endregion

    /// <summary>
    /// Creates the FrameInfo representation of the defined message.
    /// </summary>
    /// <returns>The <see cref="FrameInfoAreaSupport"/>.</returns>
    public FrameInfoAreaSupport Create()
    {
      // Each call builds a new support object, always as a notification banner that shares the
      // same tip and navigators.
      var frameInfoAreaSupport = new FrameInfoAreaSupport(new FrameInfoAreaSupportParams(
        m_TipInfo,
        BannerType.Notification,
        m_Priority)
      {
        LocationNavigators = m_LocationNavigators
      });

      return frameInfoAreaSupport;
    }
  }
}
