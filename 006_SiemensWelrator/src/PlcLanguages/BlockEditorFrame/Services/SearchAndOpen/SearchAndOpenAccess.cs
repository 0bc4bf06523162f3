namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using System;
    using System.Drawing;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using ServiceProviderExtensions = Siemens.Automation.Basics.ServiceProviderExtensions;

    /// <summary>
    /// Access item for Search and Open
    /// </summary>
    internal class SearchAndOpenAccess : ISearchAndOpenAccess
    {
        /// <summary>
        /// Set once by the constructor; the getters below read it on every property access, so each
        /// property recomputes its value instead of caching it.
        /// </summary>
        private readonly IBrowsable m_Browsable;
        private readonly Func<IBrowsable, Image> m_IconGetter;
        private readonly Func<IBrowsable, string> m_GetPathFromPlc;

        /// <summary>
        /// Absolute address
        /// </summary>
        public string AbsoluteAddress => GetAbsoluteName();

        /// <summary>
        /// Underlying BAExplorer-Item of this SearchAndOpenAccess.
        /// </summary>
        public IBrowsable Object => m_Browsable;

        /// <summary>
        /// Icon for this SearchAndOpenAccess.
        /// </summary>
        public virtual Image Icon => m_IconGetter(m_Browsable);

        /// <summary>
        /// Name of this SearchAndOpenAccess.
        /// </summary>
        public string Name => GetName();

        /// <summary>Path in PLC of this SearchAndOpenAccess.</summary>
        public string Path => m_GetPathFromPlc(m_Browsable);

        /// <summary>
        /// Namespace of the searched object
        /// </summary>
        public string Namespace => GetNamespace();

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchAndOpenAccess"/> class.
        /// </summary>
        /// <param name="browsable">underlying browsable</param>
        /// <param name="iconGetter">icon getter</param>
        /// <param name="getPathFromPlc">path factory method</param>
        public SearchAndOpenAccess(IBrowsable browsable, Func<IBrowsable, Image> iconGetter, Func<IBrowsable, string> getPathFromPlc)
        {
            // No argument is checked for null here; a null browsable or delegate only fails later,
            // when a property is read.
            m_Browsable = browsable;
            m_IconGetter = iconGetter;
            m_GetPathFromPlc = getPathFromPlc;
        }

        /// <summary>
        /// Returns the Name if available.
        /// </summary>
        private string GetName()
        {
            // Name, Namespace and AbsoluteAddress each resolve the core object and the IECPL
            // object anew, so a property can change if the underlying object changes.
            ICoreObject coreObject = m_Browsable.GetService<ICoreObject>();
            IIECPLObject plcChunk = IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject);

            // Objects without an IECPL representation have no name; callers receive null rather
            // than an empty string.
            if (plcChunk is null)
            {
                return null;
            }

            var namespaceEntity = plcChunk.GetService<INamespaceEntity>();

            // The namespace entity name is preferred; the plain object name is used when the
            // object has no namespace entity or its entity name is null.
            return namespaceEntity?.EntityName ?? plcChunk.Name;
        }

        /// <summary>
        /// Returns the Namespace if available.
        /// </summary>
        private string GetNamespace()
        {
            ICoreObject coreObject = m_Browsable.GetService<ICoreObject>();
            IIECPLObject plcChunk = IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject);
            // Unlike GetName and GetAbsoluteName, a missing plcChunk does not return early here;
            // it falls through to the empty-string result below.
            var namespaceEntity = plcChunk?.GetService<INamespaceEntity>();

            // An object without a namespace yields an empty string, never null.
            return namespaceEntity?.Namespace ?? string.Empty;
        }

        /// <summary>
        /// Returns the absolute name of IECPLObject if available.
        /// </summary>
        private string GetAbsoluteName()
        {
            // Casts the browsable to IServiceProvider before the lookup, so a browsable that does
            // not implement that interface throws an invalid cast exception here.
            ICoreObject coreObject = ServiceProviderExtensions.GetService<ICoreObject>((IServiceProvider)m_Browsable);
            IIECPLObject plcChunk = IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject);

            if (plcChunk is null)
            {
                return null;
            }

            return IecplUtilities.GetAbsoluteName(plcChunk);
        }
    }
}
