/*
 * Signature strategy for blocks whose memory layout comes from a source block; it always reports
 * the Derived mode. The caller signature always comes from the parameter-modified time stamp. When
 * the predicate accepts Derived, the structure signature is read from the source object's own
 * IMemoryLayoutSignature service. A correction value, computed from the data block's type and
 * access attributes, is attached to it. If the predicate rejects Derived, or the source offers no
 * signature service, the structure-modified time stamp is used instead.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    class DerivedFromMemoryLayoutSignatureStrategy : MemoryLayoutSignatureStrategy
    {
        public DerivedFromMemoryLayoutSignatureStrategy(
            IServiceProvider serviceProvider,
            Predicate<MemoryLayoutSignatureMode> isSignatureEnabledPredicate) : base(serviceProvider, isSignatureEnabledPredicate) {}
    
        public override IMemoryLayoutSignatureDescription CallerSignature => GetCallerSignatureFromTimeStamp();

        public override IMemoryLayoutSignatureDescription StructureSignature
        {
            get
            {
                if(m_IsSignatureEnabledMode(this.Mode))
                {
                    var sourceObject = GetSourceObject();
                    // A deleted or TRef source yields the default signature; both patterns are
                    // false for a null source, which then falls through to the time stamp path
                    // below.
                    if(sourceObject is { IsDeleted: true } || sourceObject is { IsTRef: true } )
                    {
                        return MemoryLayoutSignatureDescription.DefaultSignature;
                    }

                    var srcMemoryLayoutSignatureService = sourceObject?.GetService<IMemoryLayoutSignature>();

                    if(srcMemoryLayoutSignatureService == null)
                    {
                        return GetStructureSignatureFromTimeStamp();
                    }

                    // The source must have its own layout; a source that is itself Derived is
                    // rejected rather than followed as a chain.
                    if (srcMemoryLayoutSignatureService.Mode == MemoryLayoutSignatureMode.Derived)
                        throw new InvalidOperationException("Source block cannot have derived memory!");
                    
                    var srcStructureSignature = srcMemoryLayoutSignatureService.StructureSignature;

                    // An invalid source signature is returned unchanged, without a correction
                    // value.
                    if(!srcStructureSignature.IsValid)
                    {
                        return srcStructureSignature;
                    }
                    
                    // Keeps the source's signature bytes and replaces only the correction value
                    // with this block's own.
                    return new MemoryLayoutSignatureDescription(srcStructureSignature.Signature, ComputeCorrectionValue());
                }
                return GetStructureSignatureFromTimeStamp();
            }
        }

        public override MemoryLayoutSignatureMode Mode => MemoryLayoutSignatureMode.Derived;

        private ICoreObject GetSourceObject()
        {
            var dataBlock = GetDataBlock();
            // Returns null when the data block has no source object.
            return ((IBusinessLogicObject)dataBlock.SourceObject)?.CoreObject;
        }

        /// <summary>
        /// Returns 0 when the PLC's compile attributes report CompactTypeInfo. For instance DBs and
        /// instance load-memory DBs it returns 100 if the block is symbolic-only and has
        /// NO_OPT_ACCESS set, 200 if it is symbolic-only without it, and 300 if it is not
        /// symbolic-only. Every other block type gets 0. Example: a symbolic-only instance DB
        /// without NO_OPT_ACCESS, and without CompactTypeInfo, gives 200.
        /// </summary>
        private ulong ComputeCorrectionValue()
        {
            var dataBlock  = GetDataBlock();
            var metadata = dataBlock.PLC.MDD.CompileAttributes as IMDDPlusServiceCompile;
            if (metadata != null && metadata.CompactTypeInfo)
            {
                return 0;
            }

            var blockType     = dataBlock.DatablockType.Type;
            var isKOBlock     = Convert.ToBoolean(dataBlock.GetBlockAttribute(PlcLanguages.PLInterface.BlockAttribute.NO_OPT_ACCESS));
            var isSymbolicDB  = Convert.ToBoolean(dataBlock.OnlySymbolicAccess);

            if (blockType == BlockHandling.DOLExternal.DatablockType.InstanceDB || blockType == BlockHandling.DOLExternal.DatablockType.InstanceLoadMemoryDB)
            {
                if (isSymbolicDB)
                {
                    if(isKOBlock)
                    {
                        return 100;
                    }
                    else
                    {
                        return 200;
                    }                    
                }
                return 300;
            }
            return 0;
        }

        
        private IDataBlock GetDataBlock()
        {
            // The data block is the IIECPLObject service from the provider, cast to IDataBlock.
            return ((IDataBlock)m_ServiceProvider.GetService(typeof(IIECPLObject)));
        }
    }
}
