using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Service interface for RSE settings.
    /// </summary>
    public interface IRseSettingsService : System.IDisposable
    {
        /// <summary>
        /// Init must run before the language getters are used.
        /// </summary>
        void Init(IServiceProvider serviceProvider);
        /// <summary>
        /// Get GUI language, needed for initial value setting handling.
        /// </summary>       
        /// <returns>Current GUI language.</returns>
        CultureInfo GetGUILanguage();

        /// <summary>
        /// Get editing language, needed for initial value setting handling.
        /// </summary>       
        /// <returns>Current editing language.</returns>
        CultureInfo GetEditingLanguage();

        /// <summary>
        /// Returns every editing language, whereas GetEditingLanguage returns only the current one.
        /// </summary>
        IList<CultureInfo> GetAllEditingLanguages();

        ICultureManager GetCultureManager();
    }
}
