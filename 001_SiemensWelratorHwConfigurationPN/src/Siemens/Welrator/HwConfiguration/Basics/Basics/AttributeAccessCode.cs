namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The result of an attribute access. Callers pass one in (usually through <see cref="GetNew"/>) and read
    /// <see cref="IsOkay"/> or <see cref="Code"/> afterwards.
    /// </summary>
    public class AttributeAccessCode
    {
        /// <summary>What an attribute access came to. Several callers name the same outcome differently.</summary>
        public enum AccessCode
        {
            Okay,
            Ok = Okay,
            AC_OK = Okay,
            Noerror = Okay,
            Success = Okay,
            NotExisting,
            DoesNotExist = NotExisting,
            AC_ATTRIBUTE_NOT_FOUND = NotExisting,
            NotAvailable = NotExisting,
            Access_ErrAttribNotFound = NotExisting,
            AttributeNotFound = NotExisting,
            OptionNotAvailable = NotExisting,
            NotSupported = NotExisting,
            DataTypeMismatch,
            TypeMismatch = DataTypeMismatch,
            SpecifiedTypeNotEqual = DataTypeMismatch,
            ValueNotSet,
            DefaultUnset = ValueNotSet,
            DeletedObject,
            InvalidAccess,
            READ_PROHIBITED,
            E1,
            E7,
            /// <summary>The attribute may not be accessed (as an invalid access).</summary>
            NoAccess = InvalidAccess,
            /// <summary>The name was set, but changed to keep the names unique.</summary>
            ConfigObjectNameModified
        }

        public AccessCode Code { get; private set; }

        public bool IsOkay => Code == AccessCode.Okay;

        /// <summary>Resets the code to <see cref="AccessCode.Okay"/> and returns this instance, ready for the next access.</summary>
        public AttributeAccessCode GetNew()
        {
            Reset();
            return this;
        }

        public void Reset() => Code = AccessCode.Okay;

        public void Set(AccessCode code) => Code = code;

        public override string ToString() => Code.ToString();
    }
}
