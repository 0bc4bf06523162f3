/*
 * Builds location information providers that all share one table of language-specific compile-unit
 * providers. The table is filled once the component is attached. Every registered component that
 * implements the compile-unit provider interface is loaded and keyed by the programming language
 * named in its first keyword. GetProvider then pairs a given object with that same table.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using DOLInternal = Siemens.Welrator.Lang.Blocks.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.CrossReference
{
    internal class LocationInformationProviderFactory : AbstractDlc, ILocationInformationProviderFactory
    {
        private readonly IDictionary<ProgrammingLanguage, DOLInternal.CrossReference.ICompileUnitLocationInformationProvider>
            m_CompileUnitDataProvider = new Dictionary<ProgrammingLanguage, DOLInternal.CrossReference.ICompileUnitLocationInformationProvider>();

        /// <summary>
        /// A read-only wrapper over the live table, created anew on each read, so it reflects later
        /// additions.
        /// </summary>
        public IReadOnlyDictionary<ProgrammingLanguage, DOLInternal.CrossReference.ICompileUnitLocationInformationProvider> CompileUnitDataProvider =>
            new ReadOnlyDictionary<ProgrammingLanguage, DOLInternal.CrossReference.ICompileUnitLocationInformationProvider>(m_CompileUnitDataProvider);

        public ILocationInformationProvider GetProvider(IIECPLObject iecplObject)
        {
            if (iecplObject is null)
            {
                throw new System.ArgumentNullException(nameof(iecplObject));
            }

            // Passes the dictionary itself, so a provider sees entries added after it was created.
            return new LocationInformationProvider(iecplObject, m_CompileUnitDataProvider);
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // The table stays empty until this runs, so a provider used earlier can only return
            // the network-number fallback.
            InitializeCompileUnitLocationProvider();
        }

        protected override IDlc OnRequestNewInstance()
        {
            return new LocationInformationProviderFactory();
        }

        private void InitializeCompileUnitLocationProvider()
        {
            var filter = new DlcLoadFilter()
            {
                InterfaceIds = new List<string>()
                {
                    typeof(DOLInternal.CrossReference.ICompileUnitLocationInformationProvider).FullName
                }
            };

            foreach (var descriptor in WorkingContext.DlcManager.FindDlcMetaInfos(filter))
            {
                // Only the first keyword counts; Enum.TryParse also accepts numeric strings.
                var language = descriptor.KeywordsEnumerable.FirstOrDefault();
                if (!string.IsNullOrEmpty(language) && System.Enum.TryParse<ProgrammingLanguage>(language, out var programmingLanguage))
                {
                    // The 'as' cast stores null if the loaded component does not implement the
                    // interface.
                    var locationInformationProvider =
                        WorkingContext.DlcManager.Load(descriptor.ServiceId) as DOLInternal.CrossReference.ICompileUnitLocationInformationProvider;
                    // Dictionary.Add throws on a duplicate key, so two components that declare the
                    // same language stop initialization.
                    m_CompileUnitDataProvider.Add(programmingLanguage, locationInformationProvider);
                }
                else
                {
                    // A missing or unparsable keyword aborts initialization instead of skipping
                    // the component.
                    throw new System.InvalidOperationException($"{descriptor.ServiceId} implements {typeof(DOLInternal.CrossReference.ICompileUnitLocationInformationProvider).FullName} but has a wrong language keyword '{language}'.");
                }
            }
        }
    }
}
