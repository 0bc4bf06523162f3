/*
 * Wraps a feedback entry in a user exception: the entry's service and message IDs go to the base,
 * and the entry itself is kept.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class FailsafeBlockGenerationException : FailsafeUserException
	{
		public IFeedbackEntry FeedbackEntry { get; }

		public FailsafeBlockGenerationException(IFeedbackEntry feedbackEntry)
			: base(feedbackEntry.ServiceId, feedbackEntry.MessageId)
		{
			FeedbackEntry = feedbackEntry ?? throw new ArgumentNullException(nameof(feedbackEntry));
		}
	}
}
