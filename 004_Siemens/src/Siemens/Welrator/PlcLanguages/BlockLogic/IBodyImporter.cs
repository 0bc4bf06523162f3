using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Imports the code bodies of blocks from text (the body importer dlc of the statement-list text
    /// import); each body is found by its block's name. Messages go to the feedback context set before.
    /// </summary>
    public interface IBodyImporter
    {
        IIecplFeedbackContext FeedbackContext { get; set; }

        void BodyImporter(ICoreObject[] blocks, IDictionary<string, string> bodies);

        void BodyImporter(ICoreObject[] blocks, IDictionary<string, IPreParseResultBlock> preParsedBodies);
    }
}
