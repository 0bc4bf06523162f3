// Stand-in for the host framework: Siemens.Automation.FrameApplication.Undo class RegisterUndoSupportParams, what an
// editor frame group needs to register an undo stack for an editor: the stack's id and name, and the command (id,
// objects, arguments) that reopens the editor when an undo step needs it.
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.Undo
{
    public class RegisterUndoSupportParams
    {
        public RegisterUndoSupportParams(string id, MultiLanguageString name, string commandId, IList commandObjects)
        {
            Id = id;
            Name = name;
            CommandId = commandId;
            CommandObjects = commandObjects;
        }

        public string Id { get; }

        public MultiLanguageString Name { get; }

        public string CommandId { get; }

        public IList CommandObjects { get; }

        public IDictionary<string, string> CommandArguments { get; set; }

        public CommandObjectsResolveErrorHandlingStrategy CommandObjectsResolveErrorHandlingStrategy { get; set; }
    }
}
