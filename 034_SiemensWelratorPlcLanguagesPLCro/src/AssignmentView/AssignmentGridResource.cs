using Siemens.Welrator.PlcLanguages.PLCrossRef.Local;
using System.Resources;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class AssignmentGridResource
    {
    }
}
