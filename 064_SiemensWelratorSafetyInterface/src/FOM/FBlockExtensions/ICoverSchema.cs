using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// A cover schema is a F-block that is a netzwerk container for the cover driver instance.
    /// </summary>
    public interface ICoverSchema : IFFrameBlock
    {
        /// <summary>
        /// Access to all code blocks, contained inside of the F-cover
        /// </summary>
        IEnumerable<IOfflineBlockBase> AllCodeBlocks { get; }
    }
}
