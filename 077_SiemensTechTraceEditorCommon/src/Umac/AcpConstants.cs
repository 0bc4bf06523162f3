namespace Siemens.TechTrace.Editor.Common.Umac
{
    /// <summary>
    /// static class contains the operation names which can be used for access control.
    /// </summary>
    static class AcpOperationNames
    {
        /// <summary>
        /// Operation names used for access control checks; they are plain strings, so renaming a
        /// value changes which operation the access check refers to, while the constant name stays
        /// the same.
        /// </summary>
        public const string Open = "Open";
        public const string Add = "Add";
        public const string Import = "Import";
        public const string View = "View";
        public const string Delete = "Delete";
    }

    /// <summary>
    /// static class contains the root object type identifier which can be used for access control.
    /// </summary>
    static class AcpRootObjectTypes
    {
        /// <summary>
        /// Gets the root object type identifier for an offline object.
        /// </summary>
        public const string TraceCoreObject = "Siemens.TechTrace.Trace.CoreObject";

        /// <summary>
        /// Gets the root object type identifier for an online object.
        /// </summary>
        public const string TraceOnlineCoreObject = "Siemens.TechTrace.Trace.CoreObject.Online";
    }
}
