using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    /// <summary>
    /// A tag table of a unit.
    /// </summary>
    /// <remarks>
    /// It is derived from the <seealso cref="IElement"/> interface and contains all the necessary information for loading
    /// a tag table, i.e. Its operator state and its OnlineId.
    /// </remarks>
    internal class TagTable :
        IElement
    {
        /// <summary>
        /// The tag table core object.
        /// </summary>
        private readonly ICoreObject m_TagTable;

        /// <summary>
        /// Gets the online id for loading this tag table.
        /// </summary>
        public OnlineID OnlineId =>
            new TagTableID(m_TagTable.GetName(), "");

        /// <summary>
        /// Initializes a new instance of the <see cref="TagTable"/> class.
        /// </summary>
        /// <param name="tagTable">The tag table on which this <see cref="IElement"/> is related to.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when any of the given parameters is null.
        /// </exception>
        public TagTable(ICoreObject tagTable) =>
            m_TagTable = tagTable ?? throw new System.ArgumentNullException(nameof(tagTable));
    }
}
