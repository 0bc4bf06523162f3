/*
 * A debug value that can be recalculated as well as read. It can be filled from a raw value with
 * its age and job flags, from another recalculateable value, or from a plain PLC debug value, and
 * Reset clears it. It exposes the same content as typed raw views, together with its format, type,
 * validity and UId.
 */
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  internal interface IDebugValueRecalculateableV12_0
  {
    void CachePLCValuesForEditor();
    void SetCalcValue(long value, int age, PLDebug.DebugValueJobFlags flags);
    void SetCalcValue(IDebugValueRecalculateableV12_0 debugValue);
    void SetCalcValue(PLDebug.IDebugValue debugValue);
    void Reset();
    int Age { get; set; }
    PLDebug.IDebugValue AggregatedDebugValue { get; set; }
    PLDebug.IDebugDataAddress DataAddress
    {
      get;
    }
    /// <summary>
    /// DataSource and AgeSource are separate properties, so a value and its age can name different
    /// sources.
    /// </summary>
    DebugValueFldDataSourceV12_0 DataSource { get; }
    DebugValueFldDataSourceV12_0 AgeSource { get; }

    TypeClass DataType { get; set; }
    Format DefaultFormat { get; set; }
    PLDebug.DebugValueJobFlags JobFlags { get; set; }
    bool NegatedResult { get; set; }
    string OutputString { get; set; }
    /// <summary>
    /// RawValueBoolean is get-only, while the other raw value views also have setters.
    /// </summary>
    bool RawValueBoolean { get; }
    byte[] RawValueByteBuffer { get; set; }
    double RawValueDouble { get; set; }
    int RawValueInteger { get; set; }
    long RawValueInteger64 { get; set; }
    uint RawValueUnsignedInteger { get; set; }
    ulong RawValueUnsignedInteger64 { get; set; }
    Types.DOLExternal.TypeSystem.S7DateLTime RawValueDateTimeLong { get; set; }
    /// <summary>
    /// StatusValid and StatusValidIfNoOR are read-only here, so only the implementing class decides
    /// them.
    /// </summary>
    bool StatusValid { get; }
    bool StatusValidIfNoOR { get; }
    int UId { get; set; }
  }
}
