using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
   /// <summary>
   /// Log returned by converter with all necessary conversions for later use (inside compiler)
   /// </summary>
   internal class ConverterLog
   {
      /// <summary>
      /// Maps old UIDs to new UIDs. It is null while no renumbering has been logged, and callers
      /// check for null.
      /// </summary>
      public Dictionary<int, int> OldUidNewUidDict
      {
         get
         {
            return this.m_OldUidNewUids;
         }
         set
         {
            this.m_OldUidNewUids = value;
         }
      }

      Dictionary<int, int> m_OldUidNewUids = null;
   }
}
