namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  using Automation.FrameApplication.WindowManager.FrameInfoArea;
  using BlockLogic.OpenModeProvider;

  /// <summary>
  /// Provider for opening mode priorities.
  /// </summary>
  internal class OpenModePriorityProvider : IOpenModeDescriptorHandler<int>
  {
    /// <summary>
    /// Fallback rank for any mode or message that has no specific priority.
    /// </summary>
    private const int c_UnknownPriority = 9999;

    /// <summary>
    /// Handles the given mode.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The priority.</returns>
    public int Handle(OpenModeDescriptor descriptor)
    {
      return c_UnknownPriority;
    }

    /// <summary>
    /// Handles the given mode.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The priority.</returns>
    public int Handle(MessageBasedOpenModeDescriptor descriptor)
    {
      return c_UnknownPriority;
    }

    /// <summary>
    /// Handles the given mode.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The priority.</returns>
    public int Handle(MessageIdBasedOpenModeDescriptor descriptor)
    {
      // Only message-id descriptors get a specific rank; every other kind falls back to the
      // unknown priority.
      return GetPriority(descriptor.MessageId, descriptor.ServiceId);
    }

    /// <summary>
    /// Handles the given mode.
    /// </summary>
    /// <param name="descriptor">The descriptor which should be handled.</param>
    /// <returns>The priority.</returns>
    public int Handle(InstanceOfLibraryTypeOpenModeDescriptor descriptor)
    {
      return c_UnknownPriority;
    }

    private static int GetPriority(string messageId, string serviceId)
    {
      var serviceIdDefault = "FeedbackBlocklogic";
      // The ids are compared exactly and case-sensitively, and they only count when the message
      // comes from this feedback service.
      if (serviceId == serviceIdDefault)
      {
        switch (messageId)
        {
          case "BL_BLOCK_READONLY_IDENTS_INCONSISTENT":
            // Inconsistent idents rank 300 and know-how protection 310, so the two read-only
            // messages get distinct ranks.
            return 300;
          case "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED":
            return 310;
        }
      }

      // Unknown messages, or known ids from another service, land here.
      return c_UnknownPriority;
    }
  }
}
