/*
 * Reports a provider whose BrowseName is longer than MaximumCharacterLimit characters. It reads
 * the provider from Input.ProviderData rather than casting Input.BaseData, and marks the check as
 * transient.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has Provider name (BrowseName) longer than 128 characters.
    /// (SAFE-10663)
    /// </summary>
    class ProviderNameTooLongCheck : FOpcCheck
    {
        public const int MaximumCharacterLimit = 128;

        public ProviderNameTooLongCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        public override bool IsTransient => true;

        protected override bool TriggerCondition()
        {
            // A 129-character name triggers and a 128-character one does not. When ProviderData is
            // null, the lifted comparison gives false, so nothing is reported.
            return ProviderData?.BrowseName.Length > MaximumCharacterLimit;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ProviderNameIsTooLong;

        /// <summary>
        /// Name goes through GetDisplayString with 256 before it is passed, followed by the limit
        /// as text, e.g. "128".
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { GetDisplayString(Name, 256) , MaximumCharacterLimit.ToString() };
    }
}
