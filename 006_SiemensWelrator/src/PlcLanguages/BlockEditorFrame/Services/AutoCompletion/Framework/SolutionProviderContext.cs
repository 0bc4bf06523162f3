using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The context of a solution provider (auto completion, search and open): its values kept by name in a storage that a
    /// derived context's factory fills (starting from Create, which stores the list mode) and that its properties read.
    /// </summary>
    internal abstract class SolutionProviderContext
    {
        private static readonly NameObjectCollectionAttribute<AutoCompletionListMode> s_Mode = new NameObjectCollectionAttribute<AutoCompletionListMode>("Mode");

        protected SolutionProviderContext(NameObjectCollection storage)
        {
            Storage = storage ?? throw new ArgumentNullException(nameof(storage));
        }

        internal NameObjectCollection Storage { get; }

        public AutoCompletionListMode ListMode
        {
            get { return GetAttributeValue(s_Mode); }
        }

        /// <summary>A new storage holding the list mode.</summary>
        public static NameObjectCollection Create(AutoCompletionListMode mode)
        {
            return new NameObjectCollection().SetValue(s_Mode, mode);
        }

        /// <summary>The value stored for the attribute (its type's default when none is).</summary>
        protected T GetAttributeValue<T>(NameObjectCollectionAttribute<T> attribute)
        {
            return Storage.GetValueOrDefault<T>(attribute.Name);
        }

        /// <summary>Stores the value for the attribute (in place of any stored before).</summary>
        protected void SetAttributeValue<T>(NameObjectCollectionAttribute<T> attribute, T value)
        {
            Storage.SetValue(attribute, value);
        }

        /// <summary>The value stored for the attribute; where none is, the created one, stored for later reads.</summary>
        protected T GetOrCreateAttributeValue<T>(NameObjectCollectionAttribute<T> attribute, Func<T> create)
        {
            if (!Storage.TryGetValue(attribute, out T value))
            {
                value = create();
                Storage.SetValue(attribute, value);
            }
            return value;
        }
    }
}
