namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame.CheckRepair;
    using Siemens.Automation.ObjectFrame.ConsistencyService;

    /// <summary>
    /// Adapts check/repair output to a consistency result; only errors and warnings are recorded,
    /// info messages are dropped.
    /// </summary>
    internal sealed class CheckRepairInfoToResult : ICheckRepairInfo
    {
        private readonly IResult Result;

        public CheckRepairInfoToResult(IResult result)
        {
            this.Result = result;
        }

        void ICheckRepairInfo.Output(MessageType type, MultiLanguageString message)
        {
            string id;
            string text;
            ProcessMessage(message, out id, out text);

            this.AddResult(type, id, text);
        }

        private void AddResult(MessageType type, string id, string text)
        {
            switch (type)
            {
                case MessageType.Error:
                    this.Result.AddError(id, text);
                    break;
                case MessageType.Warning:
                    this.Result.AddWarning(id, text);
                    break;
            }
        }

        /// <summary>
        /// The message text must start with "ID text": "C0030:0104 TOProxy missing" gives id
        /// "C0030:0104" and text "TOProxy missing". A message without a space gives an empty id
        /// and the whole message as text.
        /// </summary>
        private static void ProcessMessage(MultiLanguageString message, out string id, out string text)
        {
            text = message.ToString();
            var spacePos = text.IndexOf(' ');
            if (spacePos < 0)
            {
                id = string.Empty;
                return;
            }

            id = text.Substring(0, spacePos);
            text = text.Substring(spacePos + 1);
        }
    }
}
