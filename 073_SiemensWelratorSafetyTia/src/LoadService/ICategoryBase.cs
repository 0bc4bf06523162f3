using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// A category of the load messages (delete, load, overwrite) as the software download builds it: the block
    /// definitions it covers, their messages, and whether any of them carries load instructions (CategoryBase).
    /// </summary>
    internal interface ICategoryBase
    {
        bool LoadInstructionsAvailable { get; }

        void Create(IList<DownloadBlockDefinition> fCategoryBlockDefinitions);

        IList<DownloadBlockDefinition> RetrieveBlockCreationData();
    }
}
