using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The root part of a data block's interface (a global or instance DB, or a data type wrapped for an instance
    /// DB): its lines are the DB's members, and online it carries the shadow member context.
    /// </summary>
    internal class XmlDBPart : XmlPartRoot
    {
        /// <summary>
        /// Creates the root part of a data block.
        /// </summary>
        /// <param name="manager">The <see cref="IStorageManager"/> of the root.</param>
        /// <param name="partData">The associated <see cref="IInterfacePartData"/>.</param>
        public XmlDBPart(IStorageManager manager, IInterfacePartData partData)
            : base(manager, partData)
        {
        }

        /// <summary>
        /// A data block keeps nothing beside its lines and sub parts, so nothing is brought up to date before it is
        /// stored.
        /// </summary>
        protected override void DoBeforeFlush()
        {
        }
    }
}
