namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
  /// <summary>
  /// Describes an <b>FPlainSourceDb</b> block in safety program of the current project.
  /// <p>
  /// Instances of this type act as data, which provides the compile interface of a <b>PLAIN</b> block. 
  /// In other words, if a user codes an fail-safe peripheral access in a <b>PLAIN</b> block then a corresponding library function is called. Furthermore, this library function call can pass special parameters like <b>PROCESS_IMAGE</b> or <b>MODULE_STATUS</b>. 
  /// On the other hand, F-block interfaces may differ depending on the passed parameters and therefore every entity of an <b>F_PlainSourceDB</b> block manages your current compile interface state.
  /// </p>
  /// <p>
  /// These blocks will be automatically instantiated by the framework on project initialization. 
  /// Manual instantiation is not required in most cases and even discouraged.
  /// </p>
  /// </summary>
  public interface IFPlainSourceDb : IFPlainBlock<IFCodedSystemDb>, IFHasDataBlock
  {
    /// <summary>
    /// Converts this <em>FPlainSourceDb</em> into a connected <em>FPlainRtgComDb</em>.
    /// </summary>
    IFPlainRtgComDB ChangeToFPlainRtgComDB();
  }
}
