/*
 * Selects text-image range objects whose range is of the second default type. It offers the same
 * test in two forms: MatchesFilter checks a loaded object in memory, and GetFilterAsString writes
 * it as query text using the numeric value of the range type.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Base;


  public class Default2RangeValuesFilter : Siemens.Welrator.Hmi.Utah.Common.Base.IMemberSelectorFilter, System.ICloneable
  {
    private Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectMemberSelector memberSelector;

    public Default2RangeValuesFilter()
    {
    }

    public object Clone()
    {
      // The copy starts with no member selector; the selector is set separately through the
      // property.
      return new Default2RangeValuesFilter();
    }

    public Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectMemberSelector MemberSelector
    {
      get { return this.memberSelector; }
      set{this.memberSelector = value;}
    }

    public bool MatchesFilter(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiObject)
    {
      // An object whose underlying object is not a text-image range never matches.
      Siemens.Welrator.Hmi.Utah.Text.IHmiTextImageRange hmiTextImageRange = hmiObject.BaseHmiObject as Siemens.Welrator.Hmi.Utah.Text.IHmiTextImageRange;
      if((hmiTextImageRange != null) && (hmiTextImageRange.RangeValue.RangeType == RangeTypeId.DefaultTypeRangeValues2))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    public string GetFilterAsString()
    {
      return "RangeType = " + ((byte) RangeTypeId.DefaultTypeRangeValues2).ToString();
    }


  } // class Default2RangeValuesFilter
} // namespace
