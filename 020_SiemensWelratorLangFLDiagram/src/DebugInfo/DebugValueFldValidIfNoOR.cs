using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
   /// <summary>
   /// Debug value base class for values which can be recalculated. Data for recalculation are OR value.
   /// </summary>
   internal class DebugValueFldValidIfNoOR : DebugValueForRecalculation
   {
      #region private member

      private IDebugValue m_OrFlagDebugValue;

      #endregion private member

      public DebugValueFldValidIfNoOR(IDebugValueDependencyResolver dependencyResolver)
         : base(dependencyResolver)
      { }

      #region private helper

      /// <summary>
      /// Throws unless the OR flag value exists and is valid; check OrValueStatusValid first or use
      /// IsOrBitActive.
      /// </summary>
      internal bool OrValueBool
      {
         get
         {
            if (this.AggregatedOrFlagDebugValue != null && this.AggregatedOrFlagDebugValue.StatusValid)
            {
               // AggregatedOrFlagDebugValue is valid (for example no overflow on an vertical accumulator).
               return (this.AggregatedOrFlagDebugValue.RawValueInteger != 0);
            }
            else
            {
               throw new DebugValueFldValidIfNoORException("AggregatedOrFlagDebugValue is not valid.");
            }
         }
      }

      internal bool OrValueStatusValid
      {
         get
         {
            if (this.AggregatedOrFlagDebugValue != null && this.AggregatedOrFlagDebugValue.StatusValid)
            {
               return true;
            }
            else
            {
               return false;
            }
         }
      }

      protected override bool CalcStatusValid
      {
         get
         {
            // The OR flag matters only when no debug value was calculated; a calculated value is
            // judged by the base alone.
            if (!this.CalcDebugValue.HasValue)
            {
               // recalculation
               if (!IsOrBitActive().HasValue)
               {
                  return false;  // the OrFlag is invalid 
               }
               else if (IsOrBitActive().Value)
               {
                  // OR-Flag is set. value is invalid
                  return false;
               }
            }

            return base.CalcStatusValid;
         }
      }
      #endregion private helper

      /// <summary>
      /// Aggregated DebugValue of OR value.
      /// </summary>
      public IDebugValue AggregatedOrFlagDebugValue
      {
         get { return m_OrFlagDebugValue; }
         set { this.m_OrFlagDebugValue = value; }
      }

      public override bool StatusValidIfNoOR
      {
         get { return true; }
      }

      public override bool StatusValid
      {
         get
         {

            if (this.IsDisposed)
            {
               return false;
            }
            // Once any part has been recalculated, validity comes from the calculation rather than
            // from the aggregated value.
            if (CalcAge.HasValue || CalcFlags.HasValue || CalcDebugValue.HasValue || CalcOutputString != null)
            {
               // one of the values was calculated
               return this.CalcStatusValid;
            }
            else if (IsOrBitActive().HasValue)  // OR-Bit exists and is valid?
            {
               // Valid only when the OR flag is readable and clear and an aggregated value exists;
               // an unreadable flag makes the value invalid.
               if (!IsOrBitActive().Value) // OR bit not active?
                  if (AggregatedDebugValue != null)
                     return AggregatedDebugValue.StatusValid;
            }

            return false;
         }
      }

      /// <summary>
      /// Null means the flag is unknown or not relevant, true means overflow; callers treat null as
      /// invalid.
      /// </summary>
      private bool? IsOrBitActive()
      {
         bool? result = null;

         if (this.StatusValidIfNoOR == false)
         {
            result = null;  // i don't care about it!
         }
         else
         {
            if (!this.OrValueStatusValid)
            {
               result = null;  // no or value informations available
            }
            else
            {
               result = this.OrValueBool; // or value can be read.
            }
         }

         return result;
      }
   }
}
