// Stands in for the DevExpress control library (no registry serves it): thrown when a lookup editor is
// given a value whose type does not fit its key field.
using System;
namespace DevExpress.XtraEditors.Controls
{
    public class InvalidLookUpEditValueTypeException : Exception
    {
        public InvalidLookUpEditValueTypeException(Type valueType, Type keyType)
            : base("A value of type " + valueType + " does not fit the key field of type " + keyType + ".")
        {
            ValueType = valueType;
            KeyType = keyType;
        }

        public Type ValueType { get; }

        public Type KeyType { get; }
    }
}
