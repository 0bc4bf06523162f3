/*
 * Hash256 is a 256-bit value made of four ulong words (Hash00 to Hash03) that the object framework
 * can store, serialize and compare. The same four fields move through every path in a fixed order:
 * the constructors, GetData and SetData over an object array, and GetObjectData together with the
 * serialization constructor over keys "0" to "3". CompareTo ranks values word by word with Hash00
 * first, Equals checks all four words, and GetHashCode adds their hashes. Because this is a
 * struct, copies are independent, so Clone simply returns this.
 */
namespace Siemens.Welrator.Lang.Model.DataBags
{
  [global::System.Serializable]
  [global::System.CLSCompliantAttribute(false)]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public struct Hash256 : global::Siemens.Automation.ObjectFrame.Data.IStructureData, global::Siemens.Automation.ObjectFrame.Private.IDynamicTypeInfo, global::Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport, global::Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<Hash256>, global::System.Runtime.Serialization.ISerializable, global::System.IComparable, global::System.IComparable<Hash256>, global::Siemens.Automation.ObjectFrame.Private.IManagedMemoryInfo, global::System.IEquatable<Hash256>
  {
    /// <summary>
    /// Hash00 ranks first in CompareTo, and the other fields follow in declaration order, so this
    /// order also decides how values sort.
    /// </summary>
    private ulong m_Hash00;
    private ulong m_Hash01;
    private ulong m_Hash02;
    private ulong m_Hash03;

    public Hash256(ulong paramHash00, ulong paramHash01, ulong paramHash02, ulong paramHash03)
    {
      m_Hash00 = paramHash00;
      m_Hash01 = paramHash01;
      m_Hash02 = paramHash02;
      m_Hash03 = paramHash03;
    }

    /// <summary>
    /// Reads the same keys that GetObjectData writes, so a rename on one side must be made on the
    /// other; if a key is missing, SerializationInfo.GetValue throws SerializationException.
    /// </summary>
    public Hash256(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
    {
      if (info == null) { throw new global::System.ArgumentNullException("info"); }

      m_Hash00 = (ulong)info.GetValue("0", typeof(ulong));
      m_Hash01 = (ulong)info.GetValue("1", typeof(ulong));
      m_Hash02 = (ulong)info.GetValue("2", typeof(ulong));
      m_Hash03 = (ulong)info.GetValue("3", typeof(ulong));
    }

    int global::Siemens.Automation.ObjectFrame.Data.IStructureData.ElementCount
    {
      get
      {
        // This must match the four indexes that GetData and SetData touch; callers size the object
        // array from it, and an array shorter than 4 throws IndexOutOfRangeException.
        return 4;
      }
    }

    void global::Siemens.Automation.ObjectFrame.Data.IStructureData.GetData(object[] data)
    {
      if (data == null) { throw new global::System.ArgumentNullException("data"); }

      data[0] = this.m_Hash00;
      data[1] = this.m_Hash01;
      data[2] = this.m_Hash02;
      data[3] = this.m_Hash03;
    }

    void global::Siemens.Automation.ObjectFrame.Data.IStructureData.SetData(object[] data)
    {
      if (data == null) { throw new global::System.ArgumentNullException("data"); }

      // A null slot leaves its field unchanged, so a caller can update only some words. A non-null
      // slot must hold a boxed ulong exactly, because unboxing a boxed long or int throws
      // InvalidCastException. When this runs through the interface on a boxed copy, it changes the
      // box and not the caller's original variable.
      if (data[0] != null) { this.m_Hash00 = (ulong)data[0]; }
      if (data[1] != null) { this.m_Hash01 = (ulong)data[1]; }
      if (data[2] != null) { this.m_Hash02 = (ulong)data[2]; }
      if (data[3] != null) { this.m_Hash03 = (ulong)data[3]; }
    }

    void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
    {
      if (info == null) { throw new global::System.ArgumentNullException("info"); }

      info.AddValue("0", this.m_Hash00);
      info.AddValue("1", this.m_Hash01);
      info.AddValue("2", this.m_Hash02);
      info.AddValue("3", this.m_Hash03);
    }

    global::Siemens.Automation.ObjectFrame.Meta.IDataTypeInfo global::Siemens.Automation.ObjectFrame.Private.IDynamicTypeInfo.GetDataType(global::Siemens.Automation.ObjectFrame.Meta.IMetaInfo meta)
    {
      if (meta == null) { throw new global::System.ArgumentNullException("meta"); }

      // meta must also implement IMetaInfoSupport, otherwise the as-cast gives null and the call
      // throws NullReferenceException.
      return (meta as global::Siemens.Automation.ObjectFrame.Private.IMetaInfoSupport).GetCustomDataType(global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateCustomDataTypeId(2254849));
    }

    object global::Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport.Clone()
    {
      return ((global::Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<Hash256>)this).Clone();
    }

    Hash256 global::Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<Hash256>.Clone()
    {
      // Returning this hands back a full copy of the struct, since it has only value fields, so
      // changes to the clone never reach the source.
      return this;
    }

    void global::Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport.RemoveFromMemory()
    {
    }

    public int CompareTo(object obj)
    {
      int result = 0;

      // A null argument counts as smaller, so any Hash256 sorts after null; an object of another
      // type throws InvalidCastException at the unboxing cast.
      if (obj == null)
      {
        result = 1;
      }
      else
      {
        Hash256 other = (Hash256)obj;
        result = this.CompareTo(other);
      }

      return result;
    }

    public int CompareTo(Hash256 obj)
    {
      // Compares word by word and stops at the first difference. For example, (1,0,0,0) against
      // (0,9,9,9) gives a positive result at Hash00 and never looks at the rest, so callers should
      // rely only on the sign.
      int result = 0;

      // Hash00
      if (result == 0) { result = global::System.Collections.Comparer.Default.Compare(this.m_Hash00, obj.m_Hash00); }

      // Hash01
      if (result == 0) { result = global::System.Collections.Comparer.Default.Compare(this.m_Hash01, obj.m_Hash01); }

      // Hash02
      if (result == 0) { result = global::System.Collections.Comparer.Default.Compare(this.m_Hash02, obj.m_Hash02); }

      // Hash03
      if (result == 0) { result = global::System.Collections.Comparer.Default.Compare(this.m_Hash03, obj.m_Hash03); }

      return result;
    }

    int global::Siemens.Automation.ObjectFrame.Private.IManagedMemoryInfo.GetEstimatedSize()
    {
      // Four 8-byte ulong fields give 8 × 4 = 32 bytes.
      return 32;
    }

    public override bool Equals(object obj)
    {
      // Uses an exact type check, so a boxed Hash256 is the only object that can compare equal.
      if (obj == null || obj.GetType() != this.GetType()) { return false; }
      return this.Equals((Hash256)obj);
    }

    public bool Equals(Hash256 obj)
    {
      bool result = true;
      // The running result goes into each call, so the answer for the whole value builds up across
      // all four words.
      result = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.EquateStructureMembers(result, this.m_Hash00, obj.m_Hash00);
      result = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.EquateStructureMembers(result, this.m_Hash01, obj.m_Hash01);
      result = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.EquateStructureMembers(result, this.m_Hash02, obj.m_Hash02);
      result = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.EquateStructureMembers(result, this.m_Hash03, obj.m_Hash03);
      return result;
    }

    public override int GetHashCode()
    {
      // Equal values have equal fields and so equal sums, which keeps this consistent with Equals.
      // The sum wraps on overflow in the default unchecked context, and it ignores which field
      // holds which word, so (1,2,0,0) and (2,1,0,0) get the same hash.
      return 0
        + this.m_Hash00.GetHashCode()
        + this.m_Hash01.GetHashCode()
        + this.m_Hash02.GetHashCode()
        + this.m_Hash03.GetHashCode();
    }

    /// <summary>
    /// ulong is not CLS-compliant, so each public property is marked CLSCompliant(false), like the
    /// struct itself.
    /// </summary>
    [global::System.CLSCompliantAttribute(false)]
    public ulong Hash00
    {
      get
      {
        return this.m_Hash00;
      }
      // Setting the value on a copy, such as a collection element returned by value, changes only
      // that copy.
      set
      {
        this.m_Hash00 = value;
      }
    }

    [global::System.CLSCompliantAttribute(false)]
    public ulong Hash01
    {
      get
      {
        return this.m_Hash01;
      }
      set
      {
        this.m_Hash01 = value;
      }
    }

    [global::System.CLSCompliantAttribute(false)]
    public ulong Hash02
    {
      get
      {
        return this.m_Hash02;
      }
      set
      {
        this.m_Hash02 = value;
      }
    }

    [global::System.CLSCompliantAttribute(false)]
    public ulong Hash03
    {
      get
      {
        return this.m_Hash03;
      }
      set
      {
        this.m_Hash03 = value;
      }
    }
  }
}
