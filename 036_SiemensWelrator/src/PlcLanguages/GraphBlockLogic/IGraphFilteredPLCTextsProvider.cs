using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Collects texts into a set the caller passes in. Because it is a HashSet, a text reached
    /// several times is held once, and calling both methods with the same set merges their results.
    /// </summary>
    public interface IGraphFilteredPLCTextsProvider
    {
        /// <summary>
        /// Get all used panel and command alarm texts existing for the target.
        /// </summary>
        /// <param name="targetCoreObject"> target top level core object</param>
        /// <param name="texts">returns all used panel and command alarm texts</param>
        void GetAlarmTexts(ICoreObject targetCoreObject, HashSet<IBrowsable> texts);


        /// <summary>
        /// Get all used panel texts existing for the target
        /// </summary>
        /// <param name="targetCoreObject">target top level core object</param>
        /// <param name="texts">returns all used panel texts</param>
        void GetViewerTexts(ICoreObject targetCoreObject, HashSet<IBrowsable> texts);
    }
}
