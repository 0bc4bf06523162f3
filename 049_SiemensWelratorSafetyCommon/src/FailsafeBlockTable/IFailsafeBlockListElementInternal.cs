using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>
    /// The base interface for all elements stored in an IFailsafeBlockList. Its offline and online signature is automatically calculated, if 
    /// a compile information for this element is present. One or both may be empty or null.
    /// </summary>
    internal interface IFailsafeBlockListElementInternal : IFailsafeBlockListElement
    {
        /// <summary>
        /// Initializes the element with a core, the table it is part of and the list.
        /// Returns true, if the initialization was successful, otherwise false.
        /// </summary>
        bool Init(ICoreObject blockCore, IFailsafeBlockTable table, IFailsafeBlockList list);
    }
}
