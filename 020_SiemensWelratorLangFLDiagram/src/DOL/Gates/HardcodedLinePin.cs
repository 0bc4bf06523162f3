using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Helper class to store internal pin identifiers for hardcoded line pins.
    /// </summary>
    /// <remarks>
    /// The constructor is required to be public so strings storage
    /// can find the class and serialize it.
    /// </remarks>
    internal class HardcodedLinePin
    {
        /// <summary>
        /// All four pin ids stay null until they are assigned through their setters, so readers
        /// must allow for unset pins.
        /// </summary>
        public HardcodedLinePin()
        {
        }

        /// <summary>
        /// Unique Id for the line input parameter name pin.
        /// </summary>
        public IFLDPartConnectionInternalUId LineParamInName { get; set; }

        /// <summary>
        /// Unique Id for the line input parameter number pin.
        /// </summary>
        public IFLDPartConnectionInternalUId LineParamInNumber { get; set; }

        /// <summary>
        /// Unique Id for the line output parameter name pin.
        /// </summary>
        public IFLDPartConnectionInternalUId LineParamOutName { get; set; }

        /// <summary>
        /// Unique Id for the line output parameter number pin.
        /// </summary>
        public IFLDPartConnectionInternalUId LineParamOutNumber { get; set; }
    }
}
