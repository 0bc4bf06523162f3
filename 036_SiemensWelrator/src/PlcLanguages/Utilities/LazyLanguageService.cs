using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Contains get_or_create/set functions to lazy query <see cref="ILanguageService"/>
    /// instances from a given <see cref="ILanguageServiceProvider"/>.
    /// Usually used in the getter of a property to get or create the value store.
    /// </summary>
    public static class LazyLanguageService
    {
        /// <summary>
        /// Returns the given <paramref name="valueStore"/> or query the language service from <paramref name="languageServiceProvider"/> if valueStore is null.
        /// </summary>
        /// <typeparam name="TLanguageService">The kind of <see cref="ILanguageService"/> to query.</typeparam>
        /// <param name="valueStore">The value store to or query if null.</param>
        /// <param name="languageServiceProvider">The <see cref="ILanguageServiceProvider"/> hosting the language service. Cann not be null.</param>
        /// <returns>An instance of the <typeparamref name="TLanguageService"/>.</returns>
        public static TLanguageService Get<TLanguageService>(ref TLanguageService valueStore, ILanguageServiceProvider languageServiceProvider)
            where TLanguageService : class
        {
            // The provider is needed only on the first call. Once valueStore holds an instance, a
            // null provider is accepted.
            if (valueStore == null)
            {
                if (languageServiceProvider == null)
                {
                    throw new ArgumentNullException("languageServiceProvider");
                }

                // A hard cast: a service of another type throws InvalidCastException. A null
                // result leaves valueStore null, so the next call queries again.
                valueStore = (TLanguageService)languageServiceProvider.GetLanguageService(typeof(TLanguageService));
            }

            return valueStore;
        }
    }
}
