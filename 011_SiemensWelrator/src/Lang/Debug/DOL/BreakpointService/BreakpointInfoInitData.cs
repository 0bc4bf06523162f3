using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using BlockClassVal = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// This class contains all initialization data for the BreakpointInfo class
    /// </summary>
    internal class BreakpointInfoInitData
    {
        /// <summary>
        /// The block object
        /// </summary>
        public ICoreObject BlockObject { get; private set; }

        /// <summary>
        /// The block type
        /// </summary>
        public BlockClassVal BlockType { get; private set; }

        /// <summary>
        /// The block number
        /// </summary>
        public int BlockNumber { get; private set; }

        /// <summary>
        /// The block network identifier
        /// </summary>
        public int NetId { get; private set; }

        /// <summary>
        /// The statement identifier
        /// </summary>
        public int UId { get; private set; }

        /// <summary>
        /// The statement address code
        /// </summary>
        public long Sac { get; private set; }

        /// <summary>
        /// The statement length
        /// </summary>
        public int StatementLength { get; private set; }

        /// <summary>
        /// The breakpoint type
        /// </summary>
        public BreakpointType Type { get; private set; }

        /// <summary>
        /// Trigger after evaluation address
        /// </summary>
        public bool TriggerAfterAddress { get; private set; }

        /// <summary>
        /// A flag, wether this breakpoint should be displayed in the breakpoint view
        /// </summary>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// The location for the breakpoint in human readable form
        /// </summary>
        public MultiLanguageString Location { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="block">the block object</param>
        /// <param name="blockType">the block type</param>
        /// <param name="blockNumber">the block number</param>
        /// <param name="sac">the statement address code</param>
        /// <param name="statementLength">the statement length</param>
        /// <param name="type">the breakpoint type</param>
        /// <param name="triggerAfterAddress">trigger after address evaluation</param>
        /// <param name="isVisible">if this breakpoint should be displayed in the breakpoint view</param>
        /// <param name="location">a breakpoint location in human readable form</param>
        public BreakpointInfoInitData(ICoreObject block, BlockClassVal blockType, int blockNumber, long sac,  
                        int statementLength, BreakpointType type, bool triggerAfterAddress, bool isVisible,
                        MultiLanguageString location)
        {
            // This overload addresses a statement by block type, block number and statement
            // address code, so the network identifier and statement identifier are set to -1,
            // which marks them as not given.
            Init(block, blockType, blockNumber, -1, -1, sac, statementLength, type, triggerAfterAddress, isVisible, location);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="block">the block object</param>
        /// <param name="netId">the block network identifier</param>
        /// <param name="uId">the statement identifier</param>
        /// <param name="type">the breakpoint type</param>
        /// <param name="triggerAfterAddress">trigger after address evaluation</param>
        /// <param name="isVisible">if this breakpoint should be displayed in the breakpoint view</param>
        /// <param name="location">a breakpoint location in human readable form</param>
        public BreakpointInfoInitData(ICoreObject block, int netId, int uId, BreakpointType type, bool triggerAfterAddress,
                        bool isVisible, MultiLanguageString location)
        {
            // This overload addresses a statement by network identifier and statement identifier,
            // so block type and block number are set to zero and the statement address code and
            // statement length to -1. A caller must not read the unused set as valid.
            Init(block, (BlockClassVal)0, 0, netId, uId, -1, -1, type, triggerAfterAddress, isVisible, location);
        }

        /// <summary>
        /// Initialize the data container
        /// </summary>
        /// <param name="block">the block object</param>
        /// <param name="blockType">the block type</param>
        /// <param name="blockNumber">the block number</param>
        /// <param name="netId">the block network identifier</param>
        /// <param name="uId">the statement identifier</param>
        /// <param name="sac">the statement address code</param>
        /// <param name="statementLength">the statement length</param>
        /// <param name="type">the breakpoint type</param>
        /// <param name="triggerAfterAddress">trigger after address evaluation</param>
        /// <param name="isVisible">if this breakpoint should be displayed in the breakpoint view</param>
        /// <param name="location">a breakpoint location in human readable form</param>
        private void Init(ICoreObject block, BlockClassVal blockType, int blockNumber, int netId, int uId, long sac,  int statementLength, BreakpointType type, bool triggerAfterAddress, bool isVisible,
                        MultiLanguageString location)
        {
            // Both constructors pass through here, so every property is assigned exactly once and
            // the object cannot change after construction. No argument is checked, so a null block
            // or location is stored as it is.
            BlockObject = block;
            BlockType = blockType;
            BlockNumber = blockNumber;
            NetId = netId;
            UId = uId;
            Sac = sac;
            StatementLength = statementLength;
            Type = type;
            TriggerAfterAddress = triggerAfterAddress;
            IsVisible = isVisible;
            Location = location;
        }
    }
}
