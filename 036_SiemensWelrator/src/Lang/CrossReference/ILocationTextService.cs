using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference
{
    /// <summary>
    /// Service to provide readable xref location texts
    /// </summary>
    public interface ILocationTextService
    {
        /// <summary>
        /// Create readable xref location text
        /// </summary>
        /// <param name="coreObject">xref usage</param>
        /// <param name="netid">netid</param>
        /// <param name="uid">uid</param>
        /// <returns>location text of xref usage</returns>
        MultilingualText GetXRefLocationUIText(ICoreObject coreObject, int netid, int uid);
    }
}
