/*
 * Base class for part mappings, which say which XML part id belongs to a given kind of ident
 * business logic. The constructor requires both a context and a loader. An IsDirty flag can be set
 * or cleared only by derived classes through SetDirty and ResetDirty. Lookup, reaction to deleted
 * parts, writing to XML and reloading are all left to derived classes.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal abstract class PartMapping : IPartMapping
    {
        protected PartMapping(IPartMappingContext context, IPartMappingLoader loader)
        {
            // Both dependencies are mandatory; a null for either throws ArgumentNullException
            // before the object is usable.
            PartMappingContext = context ?? throw new ArgumentNullException(nameof(context));
            Loader = loader ?? throw new ArgumentNullException(nameof(loader));
        }

        internal IPartMappingContext PartMappingContext { get; }
        public abstract string MappingName { get; }

        protected IPartMappingLoader Loader { get; }

        public bool IsDirty { get; private set; }

        public abstract XmlPartId XmlPartId_ForIdentBusinessLogics(IdentBusinessLogics ibl);

        public abstract bool HasMappingFor(IdentBusinessLogics ibl);

        protected void SetDirty()
        {
            IsDirty = true;
        }

        protected void ResetDirty()
        {
            IsDirty = false;
        }

        public abstract void OnIdentPartDeleted(XmlPartId partNumber);

        /// <summary>
        /// Output goes through the supplied XmlWriter; this base class neither creates nor closes
        /// it.
        /// </summary>
        public abstract void Flush(XmlWriter xmlWriter);

        /// <summary>
        ///     Resets the mapping information and builds it up by loading the mapping information from
        ///     <see cref="IPartMappingLoader" />.
        /// </summary>
        public abstract void Reload();

        /// <summary>
        ///     Specifies the function to load mapping information.
        /// </summary>
        internal delegate string LoadFunc();
    }
}
