using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ZIOrder
{
    /// <summary>
    /// Instance of error or warning that has been found in the ZIOrder check
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Error: {Error}, WireUId: {WireUId}, PartUId: {PartUId}")]
    internal class ErrorInfoZIOrderCheck
    {
        /// <summary>
        /// Gets or sets the error kind.
        /// </summary>
        public ErrorInfoKind Error
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the wire UID if the error occured on a wiring.
        /// </summary>
        public int? WireUId
        {
            // Null when the finding concerns parts. If set, it takes precedence over PartUId for
            // display and underlining.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Part UID if the error occured on a Part.
        /// </summary>
        public IList<int> PartUId
        {
            // Null for wire findings. For part findings it holds every affected part; only the
            // first is underlined.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Expected Order If null, it is not specified.
        /// </summary>
        public IList<int> ExpectedUIdOrder
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Existing Order If null, it is not specified.
        /// </summary>
        public IList<int> ExistingUIdOrder
        {
            get;
            set;
        }
    }
}
