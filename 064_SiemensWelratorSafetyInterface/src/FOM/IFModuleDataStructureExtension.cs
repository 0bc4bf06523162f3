namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Contains extended information about a module's I/O structure and type.
  /// </summary>
  public interface IFModuleDataStructureExtension : IFModuleDataStructure
  {
    /// <summary>
    /// Gets the overall number of individual IN bits. Are all ChannelBool1v1 elements.
    /// </summary>
    int CountOverAllChannelBoolIn { get; }

    /// <summary>
    /// Gets the overall number of individual OUT bits . Are all ChannelBool elements.
    /// </summary>
    int CountOverAllChannelBoolOut { get; }

    /// <summary>
    /// Gets the overall number of individual IN bytes. Are all ChannelU8U8 elements that are input.
    /// </summary>
    int CountOverAllChannelU8U8In { get; }

    /// <summary>
    /// Gets the overall number of individual IN bytes. Are all ChannelComposite elements that are input.
    /// </summary>
    int CountOverAllChannelCompositeIn { get; }

    /// <summary>
    /// Gets the overall number of individual OUT bytes. Are all ChannelU8U8 elements that are output.
    /// </summary>
    int CountOverAllChannelU8U8Out { get; }

    /// <summary>
    /// Gets the overall number of individual OUT bytes. Are all ChannelComposite elements that are output.
    /// </summary>
    int CountOverAllChannelCompositeOut { get; }

    /// <summary>
    /// Gets the number of input channels (if the module is an input module).
    /// </summary>
    uint InChannelCount { get; }

    /// <summary>
    /// Gets the number of output channels (if the module is an output module).
    /// </summary>
    uint OutChannelCount { get; }

    /// <summary>
    /// Gets the number of channels.
    /// </summary>
    uint ChannelCount { get; }
  }
}
