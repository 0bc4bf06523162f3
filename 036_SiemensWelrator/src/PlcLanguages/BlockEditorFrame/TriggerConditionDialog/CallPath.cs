using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Common;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog
{
    /// <summary>
    /// Represents the call path of an element within an object tree (starting at the root node)
    /// </summary>
    public class CallPath : Stack<CallPathElement>
    {
        public CallPath()
        { }

        /// <summary>
        /// The depth only sets the initial capacity and does not limit how many elements can be
        /// pushed.
        /// </summary>
        public CallPath(int depth)
            : base(depth)
        { }

        /// <summary>
        /// Indicates whether the call path contexts the root node.
        /// </summary>
        /// <remarks>
        /// If a call path only starts at some node deep inside an object tree the call path is
        /// not fully qualified since "siblings" of the initial call path element are missing.
        /// </remarks>
        public bool IsFullyQualified
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Represents a block call (INVOCATION node) or anything else in the object tree
    /// which has a UId.
    /// </summary>
    /// <remarks>
    /// Going initially from the editor IECPL block, the INVOCATION nodes actually represent block calls,
    /// further down the tree hierarchy the INVOCATION nodes represent actual network instructions
    /// and not calls of blocks anymore.
    /// </remarks>
    public class CallPathElement
    {
        public CallPathElement(ICoreObject block, int netId, int uId)
        {
            this.Block = block;
            this.NetId = netId;
            this.UId = uId;
        }

        /// <summary>
        /// Block element where invocation takes place.
        /// </summary>
        public ICoreObject Block
        {
            get;
            private set;
        }

        /// <summary>
        /// Time when the block was last compiled
        /// </summary>
        public DateTime CodeModificationTime
        {
            get
            {
                // A null block gives default(DateTime) rather than an exception.
                return this.Block != null ? this.Block.GetAttributeSet<Siemens.Welrator.Lang.Model.Structures.ITimestampData>().CodeModified : default(DateTime);
            }
        }

        /// <summary>
        /// Network Id of a block call, i.e. INVOCATION node
        /// </summary>
        /// <remarks>
        /// For non INVOCATION nodes the NetId has no meaning,
        /// compare documentation on <see cref="ICallPathEntry"/>
        /// </remarks>
        public int NetId
        {
            get;
            private set;
        }

        /// <summary>
        /// Unique Id of a block call (INVOCATION node)
        /// </summary>
        public int UId
        {
            get;
            private set;
        }

        /// <summary>
        /// Converts this call path element into an instance of type <see cref="CallPathEntry"/>
        /// </summary>
        /// <remarks>
        /// This returns an immutable object in form of a struct.
        /// That is the reason we did not implement the interface <see cref="ICallPathEntry"/>
        /// in this type.
        /// </remarks>
        public CallPathEntry ToCallPathEntry()
        {
            // The modification time is read once here, so the entry keeps the value from the
            // moment it is created.
            return new CallPathEntry()
            {
                CodeBlock = this.Block,
                NetId = this.NetId,
                UId = this.UId,
                CodeModificationTime = this.CodeModificationTime
            };
        }
    }
}
