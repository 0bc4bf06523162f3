namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter 
{
  using System;
  using System.Collections.Generic;
  using Automation.Basics;
  using Automation.Basics.FormattedText.Model;
  using Automation.CommonServices;
  using Automation.CommonServices.Library;
  using Automation.CommonServices.Library.UI.EditorSupport;
  using Automation.FrameApplication.WindowManager.FrameInfoArea;
  using Automation.ObjectFrame;
  using Automation.OnlineHelp;
  using BlockLogic.OpenModeProvider;
  using PlcLanguages.Utilities;

  /// <summary>
  /// Creates a <see cref="IFrameInfoAreaSupportFactory"/> for the different open modes.
  /// </summary>
  internal sealed class OpenModeFrameInfoAreaSupportFactoryCreator : IOpenModeDescriptorHandler<IFrameInfoAreaSupportFactory>, IDisposable
  {
    /// <summary>
    /// One provider serves every Handle call and lives until Dispose, so every tip is resolved
    /// through the same instance.
    /// </summary>
    private readonly TipInfoProvider m_TipInfoProvider = new TipInfoProvider();

    private readonly ICoreObject m_Object;
    private readonly IOpenModeDescriptorHandler<IMessageCell> m_OpenModeMessageCreator;
    private readonly IFrameInfoAreaSupportFactoryForByCopyInstanceFactory m_FrameInfoAreaSupportFactoryForByCopyInstanceFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenModeFrameInfoAreaSupportFactoryCreator"/> class.
    /// </summary>
    /// <param name="openModeMessageCreator">The open mode message creator.</param>
    /// <param name="o">The <see cref="ICoreObject" />.</param>
    /// <param name="frameInfoAreaSupportFactoryForByCopyInstanceFactory">The <see cref="IFrameInfoAreaSupportFactoryForByCopyInstanceFactory"/> if needed.</param>
    public OpenModeFrameInfoAreaSupportFactoryCreator(IOpenModeDescriptorHandler<IMessageCell> openModeMessageCreator, ICoreObject o, IFrameInfoAreaSupportFactoryForByCopyInstanceFactory frameInfoAreaSupportFactoryForByCopyInstanceFactory) 
    { 
      m_OpenModeMessageCreator = openModeMessageCreator; 
      m_Object = o;
      m_FrameInfoAreaSupportFactoryForByCopyInstanceFactory = frameInfoAreaSupportFactoryForByCopyInstanceFactory;
    }

    /// <summary>
    /// Handles the given descriptor.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The created resource.</returns>
    public IFrameInfoAreaSupportFactory Handle(OpenModeDescriptor descriptor)
    {
      // A plain open mode gets no banner; returning null means no info area support is offered.
      return null;
    }

    /// <summary>
    /// Handles the given descriptor.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The created resource.</returns>
    public IFrameInfoAreaSupportFactory Handle(MessageBasedOpenModeDescriptor descriptor)
    {
      // The message cell supplies the text whose link picks the help tip, and the priority
      // provider ranks the banner against the others.
      var messageCell = descriptor.HandleWith(m_OpenModeMessageCreator);
      var priority = descriptor.HandleWith(new OpenModePriorityProvider());

      TipInfo tipInfo;
      // If the message text carries no resolvable tip link, no banner is shown at all rather than
      // one without help.
      if (!m_TipInfoProvider.TryResolve(messageCell.Text.GetUriOrDefault(), null, out tipInfo))
      {
        return null;
      }

      // The navigator map starts empty, so the banner offers no jumps into code.
      return new TipInfoBasedFrameInfoAreaSupportFactory(tipInfo, priority, new Dictionary<string, ILocationNavigator>());
    }

    /// <summary>
    /// Handles the given descriptor.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The created resource.</returns>
    public IFrameInfoAreaSupportFactory Handle(MessageIdBasedOpenModeDescriptor descriptor)
    {
      // This handling matches the message-based path, but here the priority can vary with the
      // message and service ids.
      var messageCell = descriptor.HandleWith(m_OpenModeMessageCreator);
      var priority = descriptor.HandleWith(new OpenModePriorityProvider());

      TipInfo tipInfo;
      if (!m_TipInfoProvider.TryResolve(messageCell.Text.GetUriOrDefault(), null, out tipInfo))
      {
        return null;
      }

      return new TipInfoBasedFrameInfoAreaSupportFactory(tipInfo, priority, new Dictionary<string, ILocationNavigator>());
    }

    /// <summary>
    /// Handles the given descriptor.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The created resource.</returns>
    public IFrameInfoAreaSupportFactory Handle(InstanceOfLibraryTypeOpenModeDescriptor descriptor)
    {
      // Only objects that expose a by-copy instance service get a banner; any other library-type
      // instance gets null.
      var byCopyObject = m_Object.AccessService<IByCopyInstanceObject>();
      if (byCopyObject != null)
      {
        // The by-copy factory must be non-null whenever such an object is opened, because it is
        // called here without a check.
        var byCopyInstanceFrameInfoAreaSupport = m_FrameInfoAreaSupportFactoryForByCopyInstanceFactory.CreateFrameInfoAreaSupportFactory(byCopyObject);
        return byCopyInstanceFrameInfoAreaSupport;
      }

      return null;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // Only the tip provider is released; the injected creator and factory are owned by the
      // caller.
      m_TipInfoProvider.Dispose();
    }
  }
}
