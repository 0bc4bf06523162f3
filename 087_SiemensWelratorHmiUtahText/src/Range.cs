/*
 * Value type for the range of a list entry: either one of two default kinds or a result interval
 * from From to To. Each setter and SetRange works through the owning IListRangeParent. It copies
 * the old value, calls PrepareModificationForRange, applies the change and passes old and new
 * values to OnRangeChanged; unchanged values trigger nothing. Without a parent these setters
 * throw. Validity and overlap are judged by the parent and its owning list. Comparison orders
 * ranges by type, then by From and To.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
  using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
  using System;


  [System.ComponentModel.TypeConverter(typeof(RangeTypeConverter))]
  [UtahSerializable]
  public struct Range : IRange, System.IComparable
  {
    ///<summary>
    ///This enumeration contains an "outdated" range with a complete indentation. The range is still
    ///supported by the system, "DefaultValue" replacement must be loaded.
    ///<seealso cref="DefaultTypeRangePattern"/>
    ///</summary>        
    public static DefaultTypeRangePattern DefaultTypeRangePattern 
    {
      get
      {
        // Returns the default value of the pattern type; RangeTypeConverter hands it out for the
        // matching default type name.
        return default(Siemens.Welrator.Hmi.Utah.Text.DefaultTypeRangePattern);
      }
    }    
    /// <summary>
    /// This enumeration contains an "outdated" range with a complete indentation. The range is still
    /// supported by the system, "DefaultValue" replacement must be loaded.
    /// <seealso cref="Default2TypeRangePattern"/>
    /// </summary>
    public static Default2TypeRangePattern Default2TypeRangePattern 
    {
      get
      {
        return default(Siemens.Welrator.Hmi.Utah.Text.Default2TypeRangePattern);
      }
    }

    /// <summary>
    /// This is the empty range
    /// </summary>
    public static Range Empty 
    {
      get
      {
        // A result range 0 to 0 with no parent, so changing it through any setter throws.
        return new Range(null, RangeTypeId.Result, 0, 0);
      }
    }
    /// <summary>
    /// The parent is not serialized. A deserialized range has no parent, and its setters throw
    /// until SetParent is called.
    /// </summary>
    [NonSerialized()]
    private IListRangeParent parent;
    private int from;
    private int to;

    private RangeTypeId rangeType;

    public Range(IListRangeParent parent, RangeTypeId rangeType, int from, int to)
    {
      this.rangeType = rangeType;
      this.parent    = parent;
      this.from      = from;
      this.to        = to;
    }

    public Range(IListRangeParent parent, RangeTypeId rangeType)
    : this(parent, rangeType, 0, 0)
    {
    }

    public Range(IListRangeParent parent, int from, int to)
    : this(parent, RangeTypeId.Result, from, to)
    {
    }


    public int From
    {
      get
      {
        return this.from;
      }
      set
      {
        if (parent == null)
        {
          throw new System.NullReferenceException("struct Range called with parent == null");
        }
        else
        {
          bool foundList = (parent.ListRange != null);
        }
        if (from != value)
        {
          // Range is a struct, so this copy keeps the old values that OnRangeChanged receives
          // alongside the changed ones.
          Range origValue = this;
          parent.PrepareModificationForRange();
          // Changing a bound turns a default-type range into a result range.
          rangeType = RangeTypeId.Result;
          from = value;
          parent.OnRangeChanged(origValue, this);
        }
      }
    }

    public int To
    {
      get
      {
        return this.to;
      }
      set
      {
        if (parent == null)
        {
          throw new System.NullReferenceException("struct Range called with parent == null");
        }
        else
        {
          bool foundList = (parent.ListRange != null);
        }
        if (to != value)
        {
          Range origValue = this;
          parent.PrepareModificationForRange();
          rangeType = RangeTypeId.Result;
          to = value;
          parent.OnRangeChanged(origValue, this);
        }
      }
    }

    public void SetRange(RangeTypeId rangeType, int from, int to)
    {
      // Identical values skip everything, including the parent check, so a parentless range
      // accepts a SetRange that changes nothing.
      if (this.rangeType != rangeType
            || this.from != from
            || this.to != to)
      {
        if (parent == null)
        {
          throw new System.NullReferenceException("struct Range called with parent == null");
        }

        Range origValue = this;
        parent.PrepareModificationForRange();
        this.rangeType = rangeType;
        this.from = from;
        this.to = to;
        parent.OnRangeChanged(origValue, this);
      }
    }

    /// <summary>
    /// For reading purposes
    /// </summary>
    /// <returns>Returns the string representation of the range</returns>
    public override string ToString()
    {
      string ret = string.Empty;

      if (RangeType == RangeTypeId.DefaultTypeRangeValues)
      {
        ret = RangeTypeId.DefaultTypeRangeValues.ToString();
        // Shows the enum name without its first character.
        ret = ret.Remove(0, 1);
      }
      else if (RangeType == RangeTypeId.DefaultTypeRangeValues2)
      {
        ret = RangeTypeId.DefaultTypeRangeValues2.ToString();
        ret = ret.Remove(0, 1);
      }
      else if (RangeType == RangeTypeId.Result)
      {
        // A result range with equal bounds shows one number: 5 to 5 gives "5", while 3 to 7 gives
        // "3 - 7".
        if (from != to)
        {
          ret = String.Format("{0} - {1}", from, to);
        }
        else
        {
          ret = String.Format("{0}", from);
        }
      }

      return ret;
    }

    public void SetParent(IListRangeParent parent)
    {
      this.parent = parent;
    }

    public bool IsRangeValid()
    {
      bool valid = false;
      // Valid only when a parent exists, the parent accepts a candidate built from the current
      // type and bounds, and the range is not listed as overlapping.
      if (parent != null
            && parent.CheckRangeCandidate(new RangeCandidate(RangeType, From, To))
            && IsRangeOverlapping() == false)
      {
        valid = true;
      }
      return valid;
    }


    public bool IsRangeOverlapping()
    {
      bool overlapping = false;
      if (parent != null)
      {
        // Only a range owned by an HmiTextImageRange whose parent resolves to an HmiTextImageList
        // can be overlapping. The list's OverlappingRanges is looked up by the owner's id, and a
        // missing table means no overlap.
        HmiTextImageRange objectWithRange = parent as HmiTextImageRange;
        if (objectWithRange != null)
        {
          HmiTextImageList defaultTextList = objectWithRange.Parent.GetHmiObject(objectWithRange.ManagerHost) as HmiTextImageList;
          if (defaultTextList != null)
          {
            return defaultTextList.OverlappingRanges == null ? false : defaultTextList.OverlappingRanges.ContainsKey(objectWithRange.Id);
          }
        }
      }
      return overlapping;
    }

    #region IRange Members

    public RangeTypeId RangeType
    {
      get
      {
        return this.rangeType;
      }
      set
      {
        if (parent == null)
        {
          throw new System.NullReferenceException("struct Range called with parent == null");
        }
        if (rangeType != value)
        {
          Range origValue = this;
          parent.PrepareModificationForRange();
          rangeType = value;
          parent.OnRangeChanged(origValue, this);
        }
      }
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// Any argument that is not an IRange, including null, returns 1, so this range sorts after it.
    /// </summary>
    int System.IComparable.CompareTo(object x)
    {
      if (x is IRange)
        return this.CompareTo((IRange)x);
      else
        return 1;
    }


    public int CompareTo(IRange x)
    {
      if (x == null)
      {
        return 1;
      }

      // Ranges of the same default type are equal. Result ranges compare by From, then by To: 1-5
      // against 1-3 gives 5.CompareTo(3), which is positive. Ranges of different types compare by
      // the difference of their enum values.
      if (x.RangeType == this.RangeType)
      {
        if (x.RangeType == RangeTypeId.Result)
        {
          if (this.From == x.From)
          {
            return this.To.CompareTo(x.To);
          }
          return this.From.CompareTo(x.From);
        }
        else
          return 0;
      }
      return (int)this.RangeType - (int)x.RangeType;
    }

    #endregion

    public string Text
    {
      get
      {
        string ret = String.Empty;

        if (RangeType == RangeTypeId.DefaultTypeRangeValues)
        {
          ret = RangeTypeId.DefaultTypeRangeValues.ToString();
        }
        else if (RangeType == RangeTypeId.DefaultTypeRangeValues2)
        {
          ret = RangeTypeId.DefaultTypeRangeValues2.ToString();
        }
        else if (RangeType == RangeTypeId.Result)
        {
          int rangeMin = int.MinValue;
          // Offsetting by int.MinValue maps signed bounds onto unsigned numbers, and the 12-digit
          // zero padding keeps every field the same width, so the text sorts in value order. For
          // example, From = -1 gives 2147483647, written 002147483647.
          ret = String.Format("{0:000000000000},{1:000000000000}", (UInt32)(From - rangeMin), (UInt32)(To - rangeMin));
        }

        return ret;
      }
    }
  }
}
