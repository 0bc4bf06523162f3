/*
 * Finds text-image ranges that conflict with a given range, excluding the object with the given
 * handle. MatchesFilter applies the rule to a loaded object, and GetFilterAsString renders the
 * same rule as query text. Each default range type conflicts with any other range of that same
 * type. Result ranges conflict when their inclusive intervals intersect.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Base;


  public class OverlappingRangesFilter : Siemens.Welrator.Hmi.Utah.Common.Base.IMemberSelectorFilter, System.ICloneable
  {
    private Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectMemberSelector memberSelector;
    /// <summary>
    /// Handle of the range object being checked; an object with this handle never matches, so a
    /// range is not reported against itself.
    /// </summary>
    Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle handleRange;
    IRange range;

    public OverlappingRangesFilter(Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle handleRange,
                                   IRange range)
    {
      this.handleRange = handleRange;
      this.range       = range;
    }

    public object Clone()
    {
      return new OverlappingRangesFilter(this.handleRange, this.range);
    }

    public Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectMemberSelector MemberSelector
    {
      get { return this.memberSelector; }
      set{this.memberSelector = value;}
    }

    public bool MatchesFilter(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiObject)
    {
      bool isOverlapping = false;

      if(hmiObject != null)
      {
        Siemens.Welrator.Hmi.Utah.Text.IHmiTextImageRange hmiTextImageRange = hmiObject.BaseHmiObject as Siemens.Welrator.Hmi.Utah.Text.IHmiTextImageRange;
        if(hmiTextImageRange != null)
        {        
          if(hmiObject.Handle != handleRange)
          {
            if(this.range.RangeType == RangeTypeId.DefaultTypeRangeValues)
            {
              if(hmiTextImageRange.RangeValue.RangeType == RangeTypeId.DefaultTypeRangeValues)
              {
                  isOverlapping = true;
              }
            }
            else 
            {
              if(this.range.RangeType == RangeTypeId.DefaultTypeRangeValues2)
              {
                if(hmiTextImageRange.RangeValue.RangeType == RangeTypeId.DefaultTypeRangeValues2)
                {
                  isOverlapping = true;
                }
              }
              else
              {
                if(this.range.RangeType == RangeTypeId.Result)
                {
                  if(hmiTextImageRange.RangeValue.RangeType == RangeTypeId.Result)
                  {
                    // Inclusive intersection test. For 1-5 against 5-9, 5 >= 5 and 9 >= 1, so they
                    // overlap. For 1-4 against 5-9, 4 >= 5 fails, so they do not.
                    if((hmiTextImageRange.RangeValue.To >= this.range.From) & (this.range.To >= hmiTextImageRange.RangeValue.From))
                    {
                      isOverlapping = true;
                    }
                  }
                }
              }            
            }
          }
        }
      }
      return isOverlapping;
    }

    public string GetFilterAsString()
    {
      // Range types other than the three handled below leave the empty string, just as
      // MatchesFilter returns false for them.
      string filter = "";
      if(this.range.RangeType == RangeTypeId.DefaultTypeRangeValues)
      {
        filter =
          "RangeType = " + ((byte) RangeTypeId.DefaultTypeRangeValues).ToString() +
          " AND Id <> '" + handleRange.Id.ToString() + "'";
        return filter;
      }

      if(this.range.RangeType == RangeTypeId.DefaultTypeRangeValues2)
      {
        filter =
          "RangeType = " + ((byte) RangeTypeId.DefaultTypeRangeValues2).ToString() +
          " AND Id <> '" + handleRange.Id.ToString() + "'";
        return filter;
      }

      if(this.range.RangeType == RangeTypeId.Result)
      {
        // The query excludes both default types instead of requiring the result type. It then
        // applies the same inclusive test to the RangeTo and RangeFrom columns. For example, range
        // 3-7 yields RangeTo >= 3 AND 7 >= RangeFrom.
        filter =
          "((Id <> '" + handleRange.Id.ToString() +
          "') AND (RangeType <> " + ((byte) RangeTypeId.DefaultTypeRangeValues).ToString() +
          ") AND (RangeType <> " + ((byte) RangeTypeId.DefaultTypeRangeValues2).ToString() +
          ") AND RangeTo >= " + this.range.From.ToString() +
          " AND " + this.range.To.ToString() + " >= RangeFrom)";
      }

      return filter;
    }
  }// class OverlappingRangesFilter
} // namespace
