/*
 * Holds an immutable pair of integer bounds with value equality, so instances with the same Min
 * and Max compare equal through Equals, == and != and hash alike.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements
{
    public class CardinalityParameterTemplate
    {
        public int Min { get; }

        public int Max { get; }

        public CardinalityParameterTemplate(int min, int max)
        {
            Min = min;
            Max = max;
        }

        protected bool Equals(CardinalityParameterTemplate other)
        {
            return Min == other.Min && Max == other.Max;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is CardinalityParameterTemplate parameter && Equals(parameter);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so Min 1, Max 3 gives 397 ^ 3 = 398.
            return Min*397^Max;
        }

        public static bool operator == (CardinalityParameterTemplate left, CardinalityParameterTemplate right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is, before calling the override above.
            return Equals(left, right);
        }

        public static bool operator != (CardinalityParameterTemplate left, CardinalityParameterTemplate right)
        {
            return !Equals(left, right);
        }
    }
}
