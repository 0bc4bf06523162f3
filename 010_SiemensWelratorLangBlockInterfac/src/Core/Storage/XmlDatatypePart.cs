using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The root part of a data type's (UDT's) interface: one member list with no sections, stored
    /// as the root of its own interface part.
    /// </summary>
    internal class XmlDatatypePart : XmlPartRoot
    {
        /// <summary>
        /// Creates the root part of a data type.
        /// </summary>
        /// <param name="manager">The <see cref="IStorageManager"/> of the root.</param>
        /// <param name="partData">The associated <see cref="IInterfacePartData"/>.</param>
        public XmlDatatypePart(IStorageManager manager, IInterfacePartData partData)
            : base(manager, partData)
        {
        }

        /// <summary>
        /// A data type keeps nothing beside its lines and sub parts, so nothing is brought up to
        /// date before it is stored.
        /// </summary>
        protected override void DoBeforeFlush()
        {
        }
    }
}
