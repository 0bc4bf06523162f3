using Siemens.Welrator.Lang.Online.DomainModel;
using System;

namespace Siemens.Welrator.Lang.Online.Matching.Rules
{
   /// <summary>
   /// Matching rule for Classic blocks. Decorator matching rule which filters the base matching rule's result.
   /// Because for Classic blocks there could be more online block candidates with same name matched than in Softbus, this rule
   /// further reduce the number of them by comparing the last code modified timestamp of offline block with the online one. 
   /// </summary>
   internal class OnlineClassicPreferredMatchingRule : IMatchingRule<ISoftwareBlock, ISoftwareBlock>
   {
      private readonly IMatchingRule<ISoftwareBlock, ISoftwareBlock> m_BaseMatchingRule;

      /// <summary>
      /// The base rule is required; this rule only narrows its result and never widens it.
      /// </summary>
      public OnlineClassicPreferredMatchingRule(IMatchingRule<ISoftwareBlock, ISoftwareBlock> baseMatchingRule)
      {
         if (baseMatchingRule == null)
            throw new ArgumentNullException(nameof(baseMatchingRule));

         m_BaseMatchingRule = baseMatchingRule;
      }

      public bool Matches(ISoftwareBlock offlineBlock, ISoftwareBlock onlineBlock)
      {
         // The timestamp check runs first and short-circuits, so the base rule is consulted only
         // for candidates whose code modification times already agree; the base rule's null checks
         // are therefore never reached when a block is null.
         return CodeModifiedTimestampEquals(offlineBlock, onlineBlock) &&
                m_BaseMatchingRule.Matches(offlineBlock, onlineBlock);
      }

      private bool CodeModifiedTimestampEquals(ISoftwareBlock offlineBlock, ISoftwareBlock onlineBlock)
      {
         return TimestampEqual(offlineBlock.CodeModifiedTimestamp, onlineBlock.CodeModifiedTimestamp);
      }

      // timestamps received via RTE have just millisecond resolution after serialization and deserialization
      // so we have to compare them this way (hundreds of nanoseconds)
      // (AcceptedMaxDiff = 1 ms = 1 * TimeSpan.TicksPerMillisecond = 10,000)
      private bool TimestampEqual(DateTime time1, DateTime time2)
      {
         // Duration makes the difference absolute, so the order of the two timestamps does not
         // matter.
         TimeSpan diff = time1.Subtract(time2).Duration();
         // Strictly below one millisecond: 9,999 ticks apart still matches, 10,000 ticks apart
         // does not.
         return (diff.Ticks < 10000L); 
      }
   }

}
