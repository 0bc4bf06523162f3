using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    /// <summary>
    /// Support interface for testing BlockDBEnvironmentRestorer.
    /// </summary>
    internal interface ITestSupportBlockEnvironmentRestorer
    {
        /// <summary>
        /// Sets the list of blocks the restorer treats as created.
        /// </summary>
        void SetCreatedBlocks(List<ICoreObject> createdBlocks);
    }
}
