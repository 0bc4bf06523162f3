using System.Drawing;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    /// <summary>
    /// The texts and icons a list type of an OPC UA client interface shows; each list type gives them.
    /// </summary>
    public abstract class ClientInterfaceListTypeResourcesBase
    {
        public abstract MultiLanguageString UndoAddList { get; }

        public abstract Icon ListIcon { get; }

        public abstract Icon FolderIcon { get; }

        public abstract string ListSelectError { get; }
    }
}
