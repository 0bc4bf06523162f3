/*
 * Base contract for message creators, returning a list of DownloadBlockDefinition as its block
 * creation data.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IMessagesCreatorBase
    {
        IList<DownloadBlockDefinition> RetrieveBlockCreationData();
    }
}
