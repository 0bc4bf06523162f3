using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    /// <summary>
    /// Multi language block texts resolver.
    /// </summary>
    internal class MultiLanguageBlockTextResolver : IMultiLanguageBlockTextResolver, IDisposable
    {
        /// <summary>
        /// English is the neutral default; its text goes into DefaultText and must match it for a
        /// block to count as up to date.
        /// </summary>
        private readonly System.Globalization.CultureInfo m_DefaultCultureInfo;
        /// <summary>
        /// Every supported German regional culture maps to German (Germany), so de-AT, de-CH,
        /// de-DE, de-LI and de-LU all receive the same German text. Only cultures that are keys
        /// here are treated as supported.
        /// </summary>
        private readonly IDictionary<System.Globalization.CultureInfo, System.Globalization.CultureInfo> m_SupportedCulturesMapping;
        private IBlockCultureInfoCache m_BlockCultureInfoCache;

        /// <summary>Constructs a new instance of the <see cref="MultiLanguageBlockTextResolver"/> class.</summary>
        /// <param name="blockCultureInfoCache">The block culture information cache.</param>
        public MultiLanguageBlockTextResolver(IBlockCultureInfoCache blockCultureInfoCache)
        {
            m_BlockCultureInfoCache = blockCultureInfoCache;
            m_DefaultCultureInfo = new System.Globalization.CultureInfo("en");
            // CultureInfo compares by name, so "de-De" and "de-DE" are equal keys and values here.
            m_SupportedCulturesMapping = new Dictionary<System.Globalization.CultureInfo, System.Globalization.CultureInfo>()
            {
                { new System.Globalization.CultureInfo("de-AT"), new System.Globalization.CultureInfo("de-De") },
                { new System.Globalization.CultureInfo("de-CH"), new System.Globalization.CultureInfo("de-De") },
                { new System.Globalization.CultureInfo("de-DE"), new System.Globalization.CultureInfo("de-De") },
                { new System.Globalization.CultureInfo("de-LI"), new System.Globalization.CultureInfo("de-De") },
                { new System.Globalization.CultureInfo("de-LU"), new System.Globalization.CultureInfo("de-De") }
            };
        }

        /// <summary> Checks if <paramref name="coreText"/> matches the <paramref name="multiLanguageString"/>.</summary>
        /// <param name="coreText">The core text attribute storing the block's language dependent texts.</param>
        /// <param name="multiLanguageString">The multi language strings.</param>
        /// <param name="block">The corresponding block.</param>
        /// <returns>True if <paramref name="coreText"/> matches the <paramref name="multiLanguageString"/>. False otherwise.</returns>
        public bool IsUpToDate(CoreTextAttribute coreText, MultiLanguageString multiLanguageString, IOfflineBlockBase block)
        {
            CheckForDisposed();
            string defaultText = coreText.DefaultText;
            // An empty or null DefaultText marks texts that came from an upload rather than from
            // the project, so they follow the upload rules instead.
            if (string.IsNullOrEmpty(defaultText))
            {
                // These are non-project-specific texts, because they are from upload from ET200SP SAFETY.
                HashSet<System.Globalization.CultureInfo> onlyProjectSpecificCultures;
                return CheckValidityOfUploadedData(coreText, multiLanguageString, block, out onlyProjectSpecificCultures);
            }

            // The cultures stored in core text attribute.
            var supportedCultureInfosInCoreText = new HashSet<System.Globalization.CultureInfo>(coreText.GetAllCultures());

            // The project specific supported cultures for common language coverage.
            var supportedProjectCultureInfos = new HashSet<System.Globalization.CultureInfo>(GetSupportedProjectCultureInfosForBlock(block));

            // Up to date needs four things: the stored cultures equal the supported project
            // cultures in both directions, the English text matches, and each supported culture
            // holds the text of its mapped culture. For example, a stored de-CH entry must equal
            // the German (Germany) string.
            return supportedCultureInfosInCoreText.All(supportedProjectCultureInfos.Contains)
                   && supportedProjectCultureInfos.All(supportedCultureInfosInCoreText.Contains)
                   && defaultText.Equals(multiLanguageString.ToString(m_DefaultCultureInfo))
                   && supportedProjectCultureInfos.All(t => coreText[t].Equals(multiLanguageString.ToString(m_SupportedCulturesMapping[t])));
        }

        /// <summary> 
        /// Checks if <paramref name="multiLanguageString"/> is identical to <paramref name="coreText"/> or if <paramref name="coreText"/>  
        /// is created for uploaded data if default language is German. 
        /// (DE is mapped to DE_DE because this is the supported culture according to the SAFETY-SPEED) </summary> 
        /// <param name="coreText">The core text attribute storing the block's language dependent texts.</param> 
        /// <param name="multiLanguageString">The multi language strings.</param> 
        /// <param name="block">The corresponding block.</param>
        /// <param name="onlyProjectSpecificCultures">Only in project specific languages.</param>
        /// <returns>True if <paramref name="multiLanguageString"/> is identical to <paramref name="coreText"/> or if <paramref name="coreText"/> is created for uploaded data if default language is German.</returns>
        public bool CheckValidityOfUploadedData(CoreTextAttribute coreText, MultiLanguageString multiLanguageString, IOfflineBlockBase block, out HashSet<System.Globalization.CultureInfo> onlyProjectSpecificCultures)
        {
            // The argument checks run before the disposed check, so a null argument is reported
            // even on a disposed instance.
            if (coreText is null)
            {
                throw new ArgumentNullException("coreText");
            }

            if (multiLanguageString is null)
            {
                throw new ArgumentNullException("multiLanguageString");
            }
            CheckForDisposed();

            // The cultures stored in core text attribute.
            var supportedCultureInfosInCoreText = new HashSet<System.Globalization.CultureInfo>(coreText.GetAllCultures());

            // The project specific supported cultures for common language coverage.
            var supportedProjectCultureInfos = new HashSet<System.Globalization.CultureInfo>(GetSupportedProjectCultureInfosForBlock(block));

            // If default text is not set, these are not project-specific texts
            if (string.IsNullOrEmpty(coreText.DefaultText))
            {
                // This set holds every culture the project has for the block, including those with
                // no entry in the mapping.
                var uploadedSupportedCultureInfos = new HashSet<System.Globalization.CultureInfo>(GetProjectCultureInfosForBlock(block));

                // Project cultures outside the mapping get no translated text, so the uploaded
                // attribute is expected to hold the English default for them.
                var uploadedUnsupportedCultures = new HashSet<System.Globalization.CultureInfo>(uploadedSupportedCultureInfos);
                uploadedUnsupportedCultures.ExceptWith(supportedProjectCultureInfos);

                var defaultText = multiLanguageString.ToString(m_DefaultCultureInfo);

                // These are project cultures with no entry in the core text. Any such culture
                // makes the upload invalid, and the set is returned to the caller.
                onlyProjectSpecificCultures = new HashSet<System.Globalization.CultureInfo>(uploadedSupportedCultureInfos);
                onlyProjectSpecificCultures.ExceptWith(supportedCultureInfosInCoreText);

                return
                    onlyProjectSpecificCultures.Count == 0
                    && CheckTextsForUploadedBlock(coreText, multiLanguageString, supportedProjectCultureInfos, uploadedUnsupportedCultures, defaultText);
            }

            // Only uploaded data is accepted here, because the empty DefaultText branch is the
            // only path that returns.
            throw new InvalidOperationException(
                    "It is not expected that uploaded data has default texts.");
        }

        /// <summary> 
        /// Creates the core text attribute for the given block based on the given <see cref="MultiLanguageString"/>. 
        /// The language dependent text resolution is based on <see cref="System.Globalization.CultureInfo"/>, the <see cref="MultiLanguageString"/> is based on the Siemens.Automation.Basics.MultiLanguageString. 
        /// Because language dependent text management in project does not support all the languages that are supported in mls any mapping / fallback is needed. 
        /// The fallback is done in a way which looks like a static mapping. 
        /// </summary>
        /// <param name="blockBase">Block information.</param>
        /// <param name="languageString">Language specific string information.</param>
        /// <returns>Created core text attribute.</returns>
        public CoreTextAttribute CreateCoreTextAttributeFor(IOfflineBlockBase blockBase, MultiLanguageString languageString)
        {
            if (languageString is null)
            {
                throw new ArgumentNullException("languageString");
            }

            CheckForDisposed();

            var coreText = CoreTextAttribute.CreateInstance();
            // DefaultText is always set, even if empty. This is the same English text that
            // IsUpToDate compares against.
            coreText.DefaultText = languageString.ToString(m_DefaultCultureInfo);

            var supportedProjectCultureInfos = GetSupportedProjectCultureInfosForBlock(blockBase);

            foreach (var culture in supportedProjectCultureInfos)
            {
                // This is always true, because the supported set is already filtered by the
                // mapping. It guards the indexer in case that filter changes.
                if (m_SupportedCulturesMapping.ContainsKey(culture))
                {
                    coreText[culture] = languageString.ToString(m_SupportedCulturesMapping[culture]);
                }
            }

            return coreText;
        }

        /// <summary>
        /// Disposes.
        /// </summary>
        public void Dispose()
        {
            // After this the cache is null, so any public call made through CheckForDisposed
            // throws ObjectDisposedException. A second Dispose call does nothing.
            m_BlockCultureInfoCache?.Dispose();
            m_BlockCultureInfoCache = null;
        }

        private bool CheckTextsForUploadedBlock(CoreTextAttribute coreText, MultiLanguageString languageString, HashSet<System.Globalization.CultureInfo> supportedCultureInfosForBlock, HashSet<System.Globalization.CultureInfo> culturesWithDefaultText, string defaultText)
        {
            // Supported cultures must hold their mapped text, and every other project culture must
            // hold the English default.
            return supportedCultureInfosForBlock.All(t => coreText[t].Equals(languageString.ToString(m_SupportedCulturesMapping[t])))
                   && culturesWithDefaultText.All(t => coreText[t].Equals(defaultText));
        }

        // This method will return all block texts from project, regardless if they are supported or not.
        private IEnumerable<System.Globalization.CultureInfo> GetProjectCultureInfosForBlock(IOfflineBlockBase blockBase)
        {
            return m_BlockCultureInfoCache.GetCultureInfosFor(blockBase);
        }

        // This method will return project-specific, but only those that are supported, and that are mapped from "unspecific" to "specific" culture info.
        private IEnumerable<System.Globalization.CultureInfo> GetSupportedProjectCultureInfosForBlock(IOfflineBlockBase blockBase)
        {
            // This filters the project cultures to mapping keys only, so
            // m_SupportedCulturesMapping[t] cannot throw for any culture it returns.
            return GetProjectCultureInfosForBlock(blockBase).Where(t => m_SupportedCulturesMapping.ContainsKey(t));
        }

        private void CheckForDisposed()
        {
            if (m_BlockCultureInfoCache is null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
