using System;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implementation of ITypeLibraryInfo
    /// </summary>
    internal sealed class TypeLibraryInfo : ITypeLibraryInfo
    {
        /// <summary>
        /// Creates an instance of the class <see cref="TypeLibraryInfo"/>
        /// </summary>
        /// <param name="block">Block for which the library information shall be calculated</param>
        /// <param name="isOnlineObject">Flag to indicate whether this method is called in an online context</param>
        /// <returns>Instance of <see cref="TypeLibraryInfo"/></returns>
        public static ITypeLibraryInfo Create(ICoreObject block, bool isOnlineObject = false)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // Online blocks carry no version object, so the result depends only on the expando
            // attribute set on the block; without it the caller gets null.
            if (isOnlineObject)
            {
                if (LibraryTypeHelper.GetIsUserLibraryElementExpandoAttribute(block) != null)
                {
                    return new TypeLibraryInfoOnline(block);
                }

                return null;
            }

            // Offline, library info exists only when the block is a by-copy instance that yields a
            // version; any other block gets null.
            var byCopyInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(block);

            IVersionObject version = null;
            byCopyInstance?.TryGetVersion(out version);

            if (version != null)
            {
                return new TypeLibraryInfo(block, version);
            }

            return null;
        }

        /// <summary>
        /// Gets the Core object of the block
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private ICoreObject CoreObject { get; }

        /// <summary>
        /// Gets the version object
        /// </summary>
        public IVersionObject VersionObject { get; }

        private TypeLibraryInfo(ICoreObject coreObject, IVersionObject versionObject)
        {
            CoreObject = coreObject;
            VersionObject = versionObject;
        }

        /// <summary>
        /// Gets whether the type object is in work state
        /// </summary>
        public bool InWork
        {
            get { return VersionObject.IsInWork(); }
        }

        /// <summary>
        /// Gets the name of the type object
        /// </summary>
        public string TypeName
        {
            // Requires a version object that has a type object; a null one fails here with a null
            // reference.
            get { return VersionObject.GetTypeObject().CoreObject.GetName(); }
        }

        /// <summary>
        /// Gets the version number of the type block
        /// </summary>
        public string Version
        {
            get { return VersionObject.GetVersionNumber().ToString(); }
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string that represents the current object</returns>
        public override string ToString()
        {
            // A null string concatenates as empty, so the suffix appears only while the type is in
            // work.
            string inWork = InWork ? "  [InWork]" : null;
            return "Instance of " + TypeName + " V" + Version + inWork;
        }

        /// <summary>
        /// Implementation of ITypeLibraryInfo for online usage
        /// </summary>
        private sealed class TypeLibraryInfoOnline : ITypeLibraryInfo
        {
            private readonly ICoreObject m_Block;

            /// <summary>
            /// Initializes a new instance of the <see cref="TypeLibraryInfoOnline"/> class
            /// </summary>
            /// <param name="block">The block for which the library type information shall be retrieved</param>
            internal TypeLibraryInfoOnline(ICoreObject block)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }

                m_Block = block;
            }

            /// <summary>
            /// Reads the state from the block's expando attributes instead of a version object,
            /// which online blocks do not have.
            /// </summary>
            bool ITypeLibraryInfo.InWork
            {
                get { return LibraryTypeHelper.GetStateOfLinkedLibraryTypeFromExpando(m_Block) == CoreLibObjectState.InWork; }
            }

            string ITypeLibraryInfo.TypeName
            {
                // Callers must use Version or InWork for online blocks; asking for the type name
                // always throws.
                get { throw new NotSupportedException("The type name is not available in the online persistence"); }
            }

            string ITypeLibraryInfo.Version
            {
                get { return LibraryTypeHelper.GetDisplayVersionOfLinkedLibraryTypeFromExpando(m_Block); }
            }

            IVersionObject ITypeLibraryInfo.VersionObject
            {
                // Always throws, so code that reaches VersionObject must first rule out the online
                // case.
                get { throw new NotSupportedException("The version object is not created in the online persistence"); }
            }
        }
    }
}
