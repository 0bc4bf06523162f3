using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Toolbox.Tia.Toolbox
{
  /// <summary>
  /// This class is used from search algorithm lambdas, to find duplicates in collections based on Id and ContextId attributes.
  /// </summary>
  public class CoreObjectComparer : IEqualityComparer<ICoreObject>
  {
    /// <summary />
    bool IEqualityComparer<ICoreObject>.Equals(ICoreObject x, ICoreObject y)
    {
      // normal null and reference check
      if (ReferenceEquals(x, y))
      {
        return true;
      }

      // Two nulls were already handled as equal above; exactly one null is never equal.
      if (x is null || y is null)
      {
        return false;
      }

      // compare id and contextId
      if (x.Id != y.Id || x.Context.Id != y.Context.Id)
      {
        return false;
      }
      return true;
    }

    /// <summary />
    int IEqualityComparer<ICoreObject>.GetHashCode(ICoreObject obj)
    {
      unchecked
      {
        // Combines the same two fields as Equals so equal objects hash alike; unchecked lets
        // overflow wrap. A null obj throws.
        int hash = 747301160;

        // generate the hash code based on the ObjectId and ContextId together
        hash = hash * -1521134295 + EqualityComparer<ObjectId>.Default.GetHashCode(obj.Id);
        hash = hash * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(obj.Context.Id);

        return hash;
      }
    }
  }
}
