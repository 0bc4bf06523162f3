using System;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// Names the entities a foreground entity compiler compiles: the type name of the block interface and the language, separated by a blank.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class EntityCompilerAttribute : Attribute
    {
        public EntityCompilerAttribute(string entityKey)
        {
            EntityKey = entityKey;
        }

        /// <summary>
        /// The key of the block interface type and the language (an attribute argument can't join the type's name itself).
        /// </summary>
        public EntityCompilerAttribute(Type entityType, string language)
            : this(entityType.FullName + " " + language)
        {
        }

        public string EntityKey { get; }
    }
}
