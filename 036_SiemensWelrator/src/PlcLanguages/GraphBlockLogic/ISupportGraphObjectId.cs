/*
 * Supplies an object id string and the logical parent core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface ISupportGraphObjectId
    {
        string GetObjectId();
        ICoreObject GetLogicalParent();
    }
}
