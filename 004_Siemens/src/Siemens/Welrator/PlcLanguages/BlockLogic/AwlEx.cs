/*
 * Two serializable exception types that carry only a message and have internal constructors.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [Serializable]
    public class AwlException : Exception
    {
        internal AwlException(String msg) : base(msg) {}
    }

    /// <summary>
    /// This derives directly from Exception, not from AwlException, so a catch for AwlException
    /// does not catch it.
    /// </summary>
    [Serializable]
    public class AwlNullReferencException : Exception
    {
        internal AwlNullReferencException(string msg) : base(msg) {}
    }
}
