using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common
{
    /// <summary>
    /// Disposable, so callers should dispose it once they are done resolving texts.
    /// </summary>
    public interface IMultiLanguageBlockTextResolver : IDisposable
    {
        CoreTextAttribute CreateCoreTextAttributeFor(IOfflineBlockBase blockBase, MultiLanguageString languageString);
        /// <summary>
        /// Tells whether coreText still matches the given multi-language string for the block, so
        /// callers can skip rewriting it.
        /// </summary>
        bool IsUpToDate(CoreTextAttribute coreText, MultiLanguageString multiLanguageString, IOfflineBlockBase block);
        /// <summary>
        /// Whenever switched AND uploaded, also special languages must be checked here (to prevent that they are silently converten into nuetral certification).
        /// </summary>
        bool CheckValidityOfUploadedData(CoreTextAttribute coreText, MultiLanguageString multiLanguageString, IOfflineBlockBase block, out HashSet<CultureInfo> onlyProjectSpecificCultures);
    }
}
