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

        public string EntityKey { get; }
    }
}
