namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// The complete codes of the upload transformers' errors: 0 is success, 10 the warning that an attribute is not
    /// set, errors are negative. The codes for a missing transformator (-105), a missing object or initializer (-3) and
    /// an object no converter matches (-14) are those the other ASOM versions' transformers give at the same checks;
    /// the invalid handle code is named nowhere else and keeps its free number.
    /// </summary>
    public static class RuntimeEC
    {
        public const long ATTRIBUTE_NOT_EXIST_WARNING = 10L;
        public const long NULL_POINTER = -3L;
        public const long LOGIC_ERROR = -105L;
        public const long INVALID_OBJECT_HANDLE_ERROR = -3L;
        public const long CLASS_NOT_SUPPORTED_ERROR = -14L;
    }
}
