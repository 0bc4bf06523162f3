// Stand-in for the host framework: Siemens.Automation.ObjectFrame class ModelVersionMismatchException, raised when
// objects are read that were stored by another version of the object model.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public class ModelVersionMismatchException : Exception
    {
        public ModelVersionMismatchException(string message) : base(message)
        {
        }

        public ModelVersionMismatchException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
