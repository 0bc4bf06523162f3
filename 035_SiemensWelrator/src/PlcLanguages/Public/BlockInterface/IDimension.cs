using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Represents a dimension of an IArrayMember
   /// </summary>
   [PublicUse]
   public interface IDimension
   {
      /// <summary>
      /// Returns the lower bound of this dimension
      /// </summary>
      Int32 LowerBound { get; }

      /// <summary>
      /// Returns the upper bound of this dimension
      /// </summary>
      Int32 UpperBound { get; }

      /// <summary>
      /// Checks this dimension for validness according to the requirements
      /// of the project.
      /// </summary>
      /// <param name="smallArrayLimits"></param>
      /// <returns>A <see cref="DimensionError"/> constant that indicates a specific error.</returns>
      DimensionError Check(Boolean smallArrayLimits);

      /// <summary>
      /// Returns true if this dimension has dynamic boundaries.
      /// </summary>
      Boolean IsDynamic { get; }


      /// <summary>
      /// Returns the boundary specification for the lower, left boundary.
      /// </summary>
      IBoundary LowerBoundary { get; }


      /// <summary>
      /// Returns the boundary specification for the upper, right boundary.
      /// </summary>
      IBoundary UpperBoundary { get; }

   }
}
