using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
  /// <summary>
  /// Data type conversion tuple.
  /// </summary>
  [PublicUse]
  public sealed class DataTypeConversionTypeTuple
  {
    private readonly ISplSwType m_DataType;
    /// <summary>
    /// Both values are fixed when the instance is created.
    /// </summary>
    private readonly ConversionType m_ConversionType;      

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeConversionTypeTuple"/> class.
    /// </summary>
    /// <param name="dataType">Conversion data type</param>
    /// <param name="conversion">Conversion type</param>
    public DataTypeConversionTypeTuple(ISplSwType dataType, ConversionType conversion)
    {
      // No argument is checked; a null data type is stored as given.
      m_DataType = dataType;
      m_ConversionType = conversion;
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public ISplSwType DataType { get { return m_DataType; } }

    /// <summary>
    /// Gets the type of the conversion.
    /// </summary>
    /// <value>The type of the conversion.</value>
    public ConversionType ConversionType { get { return m_ConversionType; } }
  }

}
