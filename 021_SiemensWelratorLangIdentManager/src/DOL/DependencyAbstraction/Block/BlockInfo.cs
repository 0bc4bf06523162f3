/*
 * Wraps a block core object together with flags for online/transient resolving and for a local
 * stack. Further facts are derived on demand from the block's IECPL business-logic object: its
 * name, its symbolic-only state and whether its target context is the classic one. The public
 * constructor accepts only objects that IdentManagerUtilities recognizes as blocks. The shared
 * Null instance has no block, and both of its flags are false.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLanguages.OB;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block
{
	///<summary>
	/// Help class containing various block related information. Currently used by other building blocks of the Ident manager such as agents etc...
	/// Someday replaced by proper service...
	///</summary>
	internal sealed class BlockInfo : IBlockInfo
	{
        public BlockInfo(ICoreObject coreObject, bool onlineOrTransient, bool hasLStack)
		{
			if (coreObject == null)
			{
                throw new ArgumentNullException("coreObject");
			}

            if (!IdentManagerUtilities.IsBlock(coreObject))
			{
				throw new ArgumentException("BlockInfo: creation with non-block: " + coreObject.GetObjectType().Name, "coreObject");
			}
			this.BlockCoreObject = coreObject;
			this.IsOnlineOrTransient = onlineOrTransient;
			this.HasLStack = hasLStack;
		}

		/// <summary>
		/// Used only to build Null, which avoids the non-null and block-type checks of the public
		/// constructor.
		/// </summary>
		private BlockInfo()
		{
			BlockCoreObject = null;
			IsOnlineOrTransient = false;
			HasLStack = false;
		}

        internal static readonly BlockInfo Null = new BlockInfo();

		#region IBlockInfo

        public bool IsOptimizedBlock
        {
            get
            {
                return IdentManagerInternalHelper.IsSymbolicOnlyBlock(this.BlockCoreObject);
            }
        }

		public bool IsOnlineOrTransient { get; }

		public bool HasLStack { get; }

		public ICoreObject BlockCoreObject { get; }

        /// <summary>
        /// Returns null when there is no block, as with Null.
        /// </summary>
        public IIECPLObject BlockBl
		{
		    get
		    {
		        var aBlock = BlockCoreObject;
			    return aBlock?.GetIECPLObject();
			}
		}
        public bool IsClassicTarget_ByTargetContext
        {
            get
            {
                var iecplBlock = BlockCoreObject.GetIECPLObject() as IBlock;
                // True only when the business logic is an IBlock whose TargetContext is exactly
                // "MC7_CLASSIC"; a non-IBlock result gives false.
                return iecplBlock?.TargetContext == "MC7_CLASSIC";
            }
        }

		public string GetName
		{
			get
			{
				return this.BlockCoreObject.GetName();
			}
		}

		public override string ToString()
		{
			// A block named "Main" gives "BlockInfo: [Main]", and Null gives "BlockInfo: <no
			// block>" without reading a name.
			return @"BlockInfo: " + (this.BlockCoreObject == null ? @"<no block>" : @"[" + this.GetName + @"]");
		}
		#endregion
	}
}
