namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// Interface to the TiS Server stack list object.
    /// Corresponds to the TiS_CStackList c++ class.
    /// </summary>
    public interface ITisClassicStackList : ITisStackList {

        /// <summary>
        /// Read the priority class element.
        /// </summary>
        /// <param name="pos">Position.</param>
        /// <param name="priorityClassNumber">The priority class number.</param>
        /// <returns>Result.</returns>
        TisResult GetPriorityClassElement(int pos, out int priorityClassNumber);

        /// <summary>
        /// Read the next start info element.
        /// </summary>
        /// <param name="eventClass">The event class.</param>
        /// <param name="eventIdentifier">The event identifier.</param>
        /// <param name="eventNumber">The event number.</param>
        /// <param name="priorityClassNumber">The priority class number.</param>
        /// <param name="obNumber">The OB number.</param>
        /// <param name="dataIdentifier1">The data identifier 1.</param>
        /// <param name="dataIdentifier2">The data identifier 2.</param>
        /// <param name="additionalInfo">The additional info.</param>
        /// <returns>Result.</returns>
        TisResult GetNextStartInfoElement(out EventClass eventClass,
                                          out EventIdentifier eventIdentifier,
                                          out int eventNumber,
                                          out int priorityClassNumber,
                                          out int obNumber,
                                          out byte dataIdentifier1,
                                          out byte dataIdentifier2,
                                          out ushort[] additionalInfo);

        /// <summary>
        /// Gets the next U stack element.
        /// </summary>
        /// <param name="generalValues">The general values.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="synchroErrorEvent">The synchronous error event.</param>
        TisResult GetNextUStackElement(out ushort[] generalValues,
                                       out Block blockType,
                                       out int blockNumber,
                                       out int offset,
                                       out int synchroErrorEvent);

        /// <summary>
        /// Gets the next B stack element.
        /// </summary>
        /// <param name="priorityClassNumber">The priority class number.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="dataBlock1">The data block1.</param>
        /// <param name="dataBlock2">The data block2.</param>
        /// <param name="dataBlockNumber1">The data block 1 number.</param>
        /// <param name="dataBlockNumber2">The data block 2 number.</param>
        TisResult GetNextBStackElement(out int priorityClassNumber,
                                       out Block blockType,
                                       out int blockNumber,
                                       out int offset,
                                       out Block dataBlock1,
                                       out Block dataBlock2,
                                       out int dataBlockNumber1,
                                       out int dataBlockNumber2);

        /// <summary>
        /// Gets the next L stack element.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="localdataCount">The localdata count.</param>
        /// <param name="localDataBytes">The local data bytes.</param>
        TisResult GetNextLStackElement(out Block blockType,
                                       out int blockNumber,
                                       out int offset,
                                       out int localdataCount,
                                       out byte[] localDataBytes);

        /// <summary>
        /// Gets the next L stack element.
        /// </summary>
        /// <returns>The object representing the next L stack element.</returns>
        ITisLStackElement GetNextLStackElement();
    }
}
