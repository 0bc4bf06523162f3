using System;

namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// Names the operation by which the user may modify a block property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class AllowModificationByUser : Attribute
    {
        public enum Operation
        {
            Write
        }

        public AllowModificationByUser(Operation operation)
        {
            AllowedOperation = operation;
        }

        public Operation AllowedOperation { get; }
    }
}
