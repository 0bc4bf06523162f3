namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using System;
    using System.Drawing;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Concrete class for storing and accessing open mode related data
    /// </summary>
    internal class SearchAndOpenContext : SolutionProviderContext, IServiceProvider
    {
        /// <summary>
        /// Controller target objects
        /// </summary>
        public ICoreObject[] ControllerTargets => GetAttributeValue(Attributes.ControllerTargets);

        /// <summary>
        /// Service provider used to access different services.
        /// </summary>
        public IServiceProvider ServiceProvider => GetAttributeValue(Attributes.ServiceProvider);

        /// <summary>Initializes a new instance of the <see cref="SearchAndOpenContext" /> class.</summary>
        /// <param name="storage">Named-value storage for the attributes</param>
        public SearchAndOpenContext(NameObjectCollection storage)
            : base(storage)
        {
        }

        /// <summary>
        /// Factory method for fully initialized instances of <see cref="SearchAndOpenContext"/>.
        /// </summary>
        /// <param name="controllerTargets">Scope, which shall be used to search for objects. Must not be null.</param>
        /// <param name="serviceProvider">Service provisioning Object to acess different services.</param>
        /// <param name="listMode">List mode for searching objects</param>
        /// <returns>A new concrete storage object</returns>
        public static NameObjectCollection Create(ICoreObject[] controllerTargets, IServiceProvider serviceProvider, AutoCompletionListMode listMode)
        {
            // The search scope is mandatory; the service provider is stored as given, and
            // GetService copes with it being null.
            if (controllerTargets == null)
            {
                throw new ArgumentNullException(nameof(controllerTargets));
            }

            // An empty scope is rejected as well, so ControllerTargets always holds at least one
            // entry for contexts built through this method.
            if (controllerTargets.Length == 0)
            {
                throw new ArgumentException("At least one controller target must be passed");
            }

            // The base factory stores the list mode; the two attributes below are added to the
            // same storage, and that storage is returned rather than a context instance.
            return Create(listMode)
                .SetValue(Attributes.ControllerTargets, controllerTargets)
                .SetValue(Attributes.ServiceProvider, serviceProvider);
        }

        /// <summary>
        /// Gets the icon for a BAX IBrowsable-Item
        /// </summary>
        /// <param name="browsable">Item</param>
        /// <returns>Icon</returns>
        public Image GetIcon(IBrowsable browsable)
        {
            if (browsable == null)
                return null;
            IIconService iconService = this.GetService<IIconService>();
            if (iconService == null)
                return null;
            var image = iconService.GetIcon(browsable);
            // Icons are always rendered at 16 by 16 pixels; an invalid icon gives null instead of
            // an empty image.
            return image.IsValid ? image.Bitmap(new Size(16, 16)) : null;
        }

        /// <summary>
        /// Creates a string from the path to a BAX IBrowsable-Item
        /// </summary>
        /// <param name="browsable">Item</param>
        /// <returns>Path</returns>
        public string GetPathFromPlc(IBrowsable browsable)
        {
            // Every missing input or service yields an empty path, so callers can show the result
            // directly without null checks.
            if (browsable == null)
                return string.Empty;
            IGenericBrowser genericBrowser = this.GetService<IGenericBrowser>();
            if (genericBrowser == null)
                return string.Empty;
            IViewPathService viewPathService = this.GetService<IViewPathService>();
            if (viewPathService == null)
                return string.Empty;
            IExtendedNameAdapterWrapper extendedNameAdapterWrapper = this.GetService<IExtendedNameAdapterWrapper>();
            if (extendedNameAdapterWrapper == null)
                return string.Empty;
            IBrowsable[] pathParts = viewPathService.GetPath(browsable);
            // The browser is initialised before the names of the path parts are converted below.
            genericBrowser.InitBrowser(@"ViewPathService");
            string completePath = TryCreatePathStringFromPathParts(pathParts, genericBrowser, extendedNameAdapterWrapper);
            return completePath;
        }

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type serviceType. -or- null if there is no service object of type serviceType.</returns>
        public object GetService(Type serviceType)
        {
            // A context without a stored service provider answers every request with null; it
            // never throws.
            if (ServiceProvider == null)
                return null;
            return ServiceProvider.GetService(serviceType);
        }

        /// <summary>
        /// Build a string from the parent tree of an project object and extract the path
        /// </summary>
        /// <param name="pathParts">Path parts to the project object without project and block</param>
        /// <param name="genericBrowser">GenericBrowser to convert names.</param>
        /// <param name="extendedNameAdapterWrapper">Wrapper to access the IPropertyAdapter.</param>
        /// <returns>The path.</returns>
        private static string TryCreatePathStringFromPathParts(IBrowsable[] pathParts,
            IGenericBrowser genericBrowser, IExtendedNameAdapterWrapper extendedNameAdapterWrapper)
        {
            // With fewer than two parts there is nothing between the first and last entries, so no
            // folder path exists.
            if (PathPartsAreJustProjectAndBlockOrLess(pathParts))
            {
                return string.Empty;
            }

            // The first and last parts are dropped; for example, five parts give three names for
            // the folders between them.
            string[] pathinformation = new string[pathParts.Length - 2];

            bool result = false;
            for (int i = 1; i < (pathParts.Length - 1); i++)
            {
                var propertyAdapter = extendedNameAdapterWrapper.GetExtendedNameAdapter(pathParts[i], genericBrowser);
                // Parts that produce no string leave an empty entry in the array, so the joined
                // path can contain empty segments; the path is returned once at least one part
                // produced text.
                result |= TryGetStringFromPropertyAdapter(propertyAdapter, out pathinformation[i - 1]);
            }

            // If no part produced any text, an empty string is returned instead of a string of
            // bare separators.
            var pathInformationString = result ? string.Join(@"\", pathinformation) : string.Empty;
            return pathInformationString;
        }

        /// <summary>
        /// Check if the path to a project object contains just the project and the block
        /// </summary>
        /// <param name="pathParts">The parts of the path.</param>
        /// <returns>True if project and block is all that is contained in the path.</returns>
        private static bool PathPartsAreJustProjectAndBlockOrLess(IBrowsable[] pathParts)
        {
            // The summary says project and block only, but a length of exactly 2 passes this check
            // and gives a zero-length array below, and so an empty path.
            return pathParts is null || pathParts.Length < 2;
        }

        /// <summary>
        /// Tries to get a string from a property adapter
        /// </summary>
        /// <param name="propertyAdapter">The property adapter to extract the string.</param>
        /// <param name="propertyAdapterStringValue">The extracted string value.</param>
        /// <returns>Returns true if the adapter contains a valid string.</returns>
        private static bool TryGetStringFromPropertyAdapter(Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter, out string propertyAdapterStringValue)
        {
            propertyAdapterStringValue = string.Empty;
            if (propertyAdapter is null)
                return false;
            // A string-typed property is read directly; any other type needs a converter that can
            // produce a string, otherwise the value stays empty.
            if (propertyAdapter.PropertyType != null && propertyAdapter.PropertyType == typeof(string))
                propertyAdapterStringValue = propertyAdapter.PropertyValue as string;
            else if (propertyAdapter.TypeConverter != null && propertyAdapter.TypeConverter.CanConvertTo(typeof(string)))
                propertyAdapterStringValue = propertyAdapter.TypeConverter.ConvertToString(propertyAdapter.PropertyValue);
            // A null or empty conversion result counts as failure, so the path part is treated as
            // unnamed.
            return !string.IsNullOrEmpty(propertyAdapterStringValue);
        }

        /// <summary>
        /// Locally defined attributes
        /// </summary>
        private static class Attributes
        {
            /// <summary>
            /// The property name for controller targets
            /// </summary>
            public static readonly NameObjectCollectionAttribute<ICoreObject[]> ControllerTargets =
                new NameObjectCollectionAttribute<ICoreObject[]>(@"ControllerTargets");

            /// <summary>
            /// The property name for service provider.
            /// </summary>
            public static readonly NameObjectCollectionAttribute<IServiceProvider> ServiceProvider =
                new NameObjectCollectionAttribute<IServiceProvider>(@"ServiceProvider");

            /// <summary>
            /// The property name for mode
            /// </summary>
            public static readonly NameObjectCollectionAttribute<AutoCompletionListMode> Mode = new NameObjectCollectionAttribute<AutoCompletionListMode>(@"Mode");
        }
    }
}
