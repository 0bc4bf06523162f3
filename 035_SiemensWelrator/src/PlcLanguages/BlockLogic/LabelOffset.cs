using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This class defines the offset of the labels which are used with the UJMP ressource.
    /// </summary>
    [PublicUse]
    public struct LabelOffset
    {
        /// <summary>
        /// Gets or sets RefId
        /// </summary>
        public int RefId
        {
            // This is a mutable struct; changing a copy held in a collection or returned by a
            // property does not change the original.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets NetId
        /// </summary>
        public int NetId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Uid
        /// </summary>
        public int Uid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Offset
        /// </summary>
        public int Offset
        {
            get;
            set;
        }
    }
}
