/*
 * Holds the bounds of one array dimension. A fixed dimension keeps its lower and upper bound, and
 * a dynamic one is marked by IsDynamic with both bounds set to int.MaxValue. The static
 * GetArrayBounds overloads turn a member's dimension list into a lazy sequence of these, one per
 * dimension in the same order.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  public class ArrayBounds
  {
    public ArrayBounds(int lowerBound, int upperBound)
    {
      LowerBound = lowerBound;
      UpperBound = upperBound;
      IsDynamic = false;
    }

    /// <summary>
    /// Dynamic dimensions have no real bounds, so int.MaxValue fills both. Equals compares only the
    /// two bounds, which makes every dynamic instance equal to every other.
    /// </summary>
    public ArrayBounds()
    {
      LowerBound = int.MaxValue;
      UpperBound = int.MaxValue;
      IsDynamic = true;
    }

    public bool IsDynamic { get; }
    public int LowerBound { get; }
    public int UpperBound { get; }

    public override int GetHashCode()
    {
      unchecked
      {
        return LowerBound.GetHashCode() * 1087 + UpperBound.GetHashCode() * 1124;
      }
    }

    public override bool Equals(object obj)
    {
      return obj is ArrayBounds arrayBounds &&
      arrayBounds.LowerBound == LowerBound &&
      arrayBounds.UpperBound == UpperBound;
    }

    /// <summary>
    /// This overload is not an iterator, so its null check throws at the call. A null
    /// TypeData.ArrayDimensions only fails once the returned sequence is enumerated.
    /// </summary>
    public static IEnumerable<ArrayBounds> GetArrayBounds(ICompileInterfaceMember plainDataMember)
    {
      if (plainDataMember == null)
      {
        throw new System.ArgumentNullException("plainDataMember");
      }

      return GetArrayBounds(plainDataMember.TypeData.ArrayDimensions);
    }

    /// <summary>
    /// Because this method uses yield, even its null check runs only on the first MoveNext, not
    /// when it is called.
    /// </summary>
    public static IEnumerable<ArrayBounds> GetArrayBounds(IDimension[] arrayDimensions)
    {
      if (arrayDimensions == null)
      {
        throw new System.ArgumentNullException("arrayDimensions");
      }

      foreach (var dimension in arrayDimensions)
      {
        if (dimension.IsDynamic)
        {
          yield return new ArrayBounds();
        }
        else
        {
          yield return new ArrayBounds(dimension.LowerBound, dimension.UpperBound);
        }
      }
    }


  }
}
