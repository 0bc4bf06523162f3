namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// The complete codes of the upload transformers' errors: 0 is success, 10 the warning that an attribute is not
    /// set, errors are negative.
    /// </summary>
    public static class RuntimeEC
    {
        public const long ATTRIBUTE_NOT_EXIST_WARNING = 10L;
        public const long NULL_POINTER = -1L;
        public const long LOGIC_ERROR = -2L;
        public const long INVALID_OBJECT_HANDLE_ERROR = -3L;
        public const long CLASS_NOT_SUPPORTED_ERROR = -4L;
    }
}
