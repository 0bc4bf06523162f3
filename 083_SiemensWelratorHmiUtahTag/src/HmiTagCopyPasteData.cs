/*
 * Captures a snapshot of a tag's shape (array, structure, scalar, and whether it is an element of
 * an array or structure), its area pointer and trend buffer validity, and its internal data type.
 * The values are read from the tag once, at construction, so they can travel with copied data and
 * be checked later without the source tag. The constructor takes element flags from the tag's
 * parent object, and an optional data type info service can override the array, structure and
 * scalar flags. Two serialization paths, .NET ISerializable and the Utah serializer, each write
 * and read the same eight named values.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Runtime.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
  [Serializable]
  [UtahDatabaseSerializable]
  public class HmiTagCopyPasteData : IHmiTagCopyPasteData,
    IUtahSerializable, ISerializable
  {
    private bool areaPointerValid;
    private bool trendBufferValid;
    private bool isArray;
    private bool isArrayElement;
    private bool isStructure;
    private bool isStructureElement;
    private bool isScalar;
    private int internalDataType;

    /// <summary>
    /// elementSource is the tag's parent resolved in the tag's own context; it is null when that
    /// parent is not a HmiTag, and then both element flags stay false.
    /// </summary>
    public HmiTagCopyPasteData(IHmiTag hmiTag, IDataTypeInfoService dataTypeInfoService)
    {
      HmiTag elementSource = ((IHmiObject)hmiTag).Parent.GetHmiBaseObject(((IHmiObject)hmiTag).Context) as HmiTag;
      
      areaPointerValid = hmiTag.AreaPointerValid;
      trendBufferValid = hmiTag.TrendBufferValid;
      isArray = hmiTag.IsArray;
      // A parent with ArrayCount 2 or more marks this tag as an array element; a parent with
      // ArrayCount 1 does not.
      isArrayElement = (elementSource != null && elementSource.ArrayCount > 1); 
      isStructure = hmiTag.IsStructure;
      isStructureElement = (elementSource != null && TypeResolver.IsStructure(elementSource.DataType.HmiType));
      // isScalar starts true only when the tag's own ArrayCount is exactly 1; the service branch
      // below may clear it or, for array-as-string types, replace it.
      isScalar = (1 == ((IHmiArray)hmiTag).ArrayCount);

      if (dataTypeInfoService != null)
      {
        // For arrays as string type, IsArray() returns true only for the toplevel tag.
        // AI.ArrayCount holds for 'Tag1[3]' the value '3'.
        // We have to fix 'isArray' and 'isScalar'.
        isArray = dataTypeInfoService.IsArray();
        isStructure = dataTypeInfoService.IsStructure();
        // With ArrayAsString, scalar depends only on the parent: an element of a parent with
        // ArrayCount 3 gets isScalar false even though its own ArrayCount is 1.
        if (dataTypeInfoService.ArrayAsString)
        {
          isScalar = !isArrayElement;
        }
        else
        {
          // Otherwise the earlier value survives only if the service reports neither array nor
          // structure: ArrayCount 1 with IsArray() true gives false.
          isScalar &= ((!dataTypeInfoService.IsArray()) && (!isStructure));
        }
        internalDataType = dataTypeInfoService.InternalDataType;
      }
      else
      {
        // -1 marks that no data type info service was given; readers of InternalDataType get -1 in
        // that case.
        internalDataType = -1;
      }
    }

    public bool AreaPointerValid
    {
      get {
        return this.areaPointerValid;
      }
    }

    public bool TrendBufferValid
    {
      get
      {
        return this.trendBufferValid;
      }
    }

    public bool IsArray
    {
      get
      {
        return this.isArray;
      }
    }

    public bool IsArrayElement
    {
      get
      {
        return this.isArrayElement;
      }
    }

    public bool IsStructure
    {
      get
      {
        return this.isStructure;
      }
    }

    public bool IsStructureElement
    {
      get
      {
        return this.isStructureElement;
      }
    }

    public bool IsScalar
    {
      get
      {
        return this.isScalar;
      }
    }

    public int InternalDataType
    {
      get
      {
        return this.internalDataType;
      }
    }

    /// <summary>
    /// Deserialization constructor for the ISerializable path; each key must match a name written
    /// in GetObjectData(SerializationInfo, StreamingContext), or reading it fails.
    /// </summary>
    private HmiTagCopyPasteData(SerializationInfo info, StreamingContext context)
    {
      this.areaPointerValid = info.GetBoolean("areaPointerValid");
      this.trendBufferValid = info.GetBoolean("trendBufferValid");
      this.isArray = info.GetBoolean("isArray");
      this.isArrayElement = info.GetBoolean("isArrayElement");
      this.isStructure = info.GetBoolean("isStructure");
      this.isStructureElement = info.GetBoolean("isStructureElement");
      this.isScalar = info.GetBoolean("isScalar");
      this.internalDataType = info.GetInt32("internalDataType");
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("areaPointerValid", this.areaPointerValid);
      info.AddValue("trendBufferValid", this.trendBufferValid);
      info.AddValue("isArray", this.isArray);
      info.AddValue("isArrayElement", this.isArrayElement);
      info.AddValue("isStructure", this.isStructure);
      info.AddValue("isStructureElement", this.isStructureElement);
      info.AddValue("isScalar", this.isScalar);
      info.AddValue("internalDataType", this.internalDataType);
    }

    /// <summary>
    /// Counterpart for the Utah serializer, reading the same eight keys that
    /// GetObjectData(UtahSerializationInfo) writes.
    /// </summary>
    private HmiTagCopyPasteData(UtahSerializationInfo info)
    {
      this.areaPointerValid = info.GetBoolean("areaPointerValid");
      this.trendBufferValid = info.GetBoolean("trendBufferValid");
      this.isArray = info.GetBoolean("isArray");
      this.isArrayElement = info.GetBoolean("isArrayElement");
      this.isStructure = info.GetBoolean("isStructure");
      this.isStructureElement = info.GetBoolean("isStructureElement");
      this.isScalar = info.GetBoolean("isScalar");
      this.internalDataType = info.GetInt32("internalDataType");
    }

    public void GetObjectData(UtahSerializationInfo info)
    {
      info.AddValue("areaPointerValid", this.areaPointerValid);
      info.AddValue("trendBufferValid", this.trendBufferValid);
      info.AddValue("isArray", this.isArray);
      info.AddValue("isArrayElement", this.isArrayElement);
      info.AddValue("isStructure", this.isStructure);
      info.AddValue("isStructureElement", this.isStructureElement);
      info.AddValue("isScalar", this.isScalar);
      info.AddValue("internalDataType", this.internalDataType);
    }

  }
}
