using System;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.InterfaceInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utility class that contains useful methods for working with OMS related data.
    /// </summary>
    public static class OMSUtilities
    {
        /// <summary>
        /// Expando data attribute name to store the load memory size for the OMS+ extensions.
        /// </summary>
        public const string ExpandoLoadMemorySize = "LoadMemorySize";

        /// <summary>
        /// Creates the TypeSpecification for a given data block. This is important, e.g. for the production of the proper substituted
        /// type strings for the substitite rids.
        /// </summary>
        /// <param name="coreObject">The core object of the data block.</param>
        /// <returns>The type specification for the given data block.</returns>
        public static OMSPTypeSubstituteSpecification TypeSpecificationFromDataBlockCoreObject(ICoreObject coreObject)
        {
            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);
            IBlock ibDataBlock = iecplObject as IBlock;

            // The null check comes before the block type check because the block type can only be
            // read from a non-null object.
            if (iecplObject == null)
            {
                throw new ArgumentException("The object provided does not provide access to the BlockLogicBL!", nameof(coreObject));
            }
            if (iecplObject.Blocktype != BlockClass.DataBlock)
            {
                throw new ArgumentException("The object provided is not of the required data-block type!", nameof(coreObject));
            }
            if (ibDataBlock == null)
            {
                throw new ArgumentException("The object provided does not provide an IBlock interface!", nameof(coreObject));
            }

            // Mapping: a plus block that is also optimized gives FIXED_OFFSETS, a plus block that
            // is not gives PARTIAL_OPTIMIZED, and a non-plus block gives COMPLETE_STANDARD.
            if (ibDataBlock.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.bo_BL_PLUS))
            {
                if (ibDataBlock.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.bo_BL_OPT))
                {
                    return OMSPTypeSubstituteSpecification.FIXED_OFFSETS;
                }
                else
                {
                    return OMSPTypeSubstituteSpecification.PARTIAL_OPTIMIZED;
                }
            }
            else
            {
                return OMSPTypeSubstituteSpecification.COMPLETE_STANDARD;
            }
        }

        /// <summary>
        /// Creates a substitute RId for a UDT or SDT refered by a data block according to the TypeSpecification of the calling data block.
        /// </summary>
        /// <param name="rid">The RId of the UDT or SDT to create a substitute of.</param>
        /// <param name="coreObject">The core object of the refering data block.</param>
        /// <param name="typeSpecification">The TypeSpecification of the refering data block.</param>
        /// <returns>The substitute RId.</returns>
        public static RId2 CreateSubstituteRIdForUDTSDT(RId2 rid, ICoreObject coreObject, OMSPTypeSubstituteSpecification typeSpecification)
        {
            if (null == rid) { throw new ArgumentNullException(nameof(rid), "A non null RID must be specified for this method to work properly!"); }
            // NONE means no specification has been computed, and every substitute builder below
            // throws on it anyway.
            if (typeSpecification == OMSPTypeSubstituteSpecification.NONE) { throw new InvalidOperationException("The replacement type specification has not been calculated properly!"); }
            
            // we have to check where we are going to replace a UDT or an SDT
            IIECPLObject ieObj = IecplUtilities.GetIECPLObject(coreObject);
            if (ieObj == null)
            {
                throw new ArgumentException("The object provided does not provide access to the BlockLogicBL!", nameof(coreObject));
            }

            // Compact type info holds only when the compile attributes support the plus interface
            // and report it; otherwise the full substitution is used.
            bool compactTypeInfo = ieObj.PLC.MDD.CompileAttributes is IMDDPlusServiceCompile && ((IMDDPlusServiceCompile)ieObj.PLC.MDD.CompileAttributes).CompactTypeInfo;

              // The type of the referenced object decides the builder: SDTs and UDTs encode their
              // substitutes differently.
              if (ieObj.Blocktype == BlockClass.StructSDT)
              {
                return CreateSubstituteRIdForSDT(rid, typeSpecification, compactTypeInfo);
              }
            if (ieObj.Blocktype == BlockClass.UDT)
            {
                return CreateSubstituteRIdForUDT(rid, typeSpecification, compactTypeInfo);
            }
            throw new ArgumentException("The object provided is neither an UDT nor a SDT block!", nameof(coreObject));
        }

        /// <summary>
        /// Creates the substitute RId for a referenced UDT type.
        /// </summary>
        /// <param name="rid">The RId of the UDT.</param>
        /// <param name="omspTypeSubstituteSpecification">The TypeSpecification of the referring data block.</param>
        /// <returns>The substitute RId.</returns>
        public static RId2 CreateSubstituteRIdForUDT(RId2 rid, OMSPTypeSubstituteSpecification omspTypeSubstituteSpecification, bool compactTypeInfo)
        {
            if (null == rid) { throw new ArgumentNullException(nameof(rid), "A non null RID must be specified for this method to work properly!"); }

            //Distinguish an UDT from the standard library or an user-defined one         
            if ((ushort)rid.High == 0x0208 ||
                (ushort)rid.High == 0x0218 ||
                (ushort)rid.High == 0x0228 ||
                (ushort)rid.High == 0x0238)
            {
                return CreateSubstituteRIdForLibUDT(rid, omspTypeSubstituteSpecification, compactTypeInfo);
            }
            return CreateSubstituteRIdForUserUDT(rid, omspTypeSubstituteSpecification, compactTypeInfo);
        }

        private static RId2 CreateSubstituteRIdForUserUDT(RId2 rid, OMSPTypeSubstituteSpecification omspTypeSubstituteSpecification, bool compactTypeInfo)
        {
            if (rid.High.High != 0x91)
            {
                throw new ArgumentException("The RID passed to the method does not match the RID for a user UDT", nameof(rid));
            }

            if (compactTypeInfo)
            {
                // With compact type info the middle byte is cleared to 0 whatever the
                // specification, so all three data block types share one substitute.
                return new RId2(rid.High.High, (byte)0, (ushort)rid.Low);
            }

            byte newType;
            switch (omspTypeSubstituteSpecification)
            {
                case OMSPTypeSubstituteSpecification.FIXED_OFFSETS:
                    // The middle byte becomes 0xFD, 0xFE or 0xFF by specification. Example: high
                    // 0x91xx, low 0x0005 with PARTIAL_OPTIMIZED gives 0x91FE and 0x0005.
                    newType = 0xFD;
                    break;
                case OMSPTypeSubstituteSpecification.PARTIAL_OPTIMIZED:
                    newType = 0xFE;
                    break;
                case OMSPTypeSubstituteSpecification.COMPLETE_STANDARD:
                    newType = 0xFF;
                    break;
                default:
                    throw new InvalidOperationException("The RID can not be generated!");
            }
            return new RId2(rid.High.High, newType, (ushort)rid.Low);
        }

        /// <summary>
        /// Creates the substitute RId for a referenced UDT type from the standard library.
        /// </summary>
        /// <param name="rid">The RId of the UDT.</param>
        /// <param name="omspTypeSubstituteSpecification">The TypeSpecification of the referring data block.</param>
        /// <returns>The substitute RId.</returns>
        private static RId2 CreateSubstituteRIdForLibUDT(RId2 rid, OMSPTypeSubstituteSpecification omspTypeSubstituteSpecification, bool compactTypeInfo)
        {
            if ((ushort)rid.High != 0x0208 &&
                (ushort)rid.High != 0x0218 &&
                (ushort)rid.High != 0x0228 &&
                (ushort)rid.High != 0x0238)
            {
                throw new ArgumentException("The RID passed to the method does not match the RID for a library UDT", nameof(rid));
            }

            if (compactTypeInfo)
            {
                // With compact type info the library RId is returned unchanged, byte for byte.
                return new RId2(rid.High.High, rid.High.Low, rid.Low.High, rid.Low.Low);
            }

            byte add;
            switch (omspTypeSubstituteSpecification)
            {
                case OMSPTypeSubstituteSpecification.FIXED_OFFSETS:
                    add = 0x40;
                    break;
                case OMSPTypeSubstituteSpecification.PARTIAL_OPTIMIZED:
                    add = 0x80;
                    break;
                case OMSPTypeSubstituteSpecification.COMPLETE_STANDARD:
                    add = 0xC0;
                    break;
                default:
                    throw new InvalidOperationException("The RID can not be generated!");
            }
            // The offset is added to the low byte of the high word. Example: 0x0218 with
            // FIXED_OFFSETS gives 0x0258. The four allowed base values keep the sum below 0x100.
            return new RId2(rid.High.High, (byte)(rid.High.Low + add), rid.Low.High, rid.Low.Low);
        }

        /// <summary>
        /// Creates the substitute RId for a referenced SDT predefined type.
        /// </summary>
        /// <param name="rid">The RId of the SDT predefined type.</param>
        /// <param name="omspTypeSubstituteSpecification">The TypeSpecification of the referring data block.</param>
        /// <returns>The substitute RId.</returns>
        public static RId2 CreateSubstituteRIdForSDT(RId2 rid, OMSPTypeSubstituteSpecification omspTypeSubstituteSpecification, bool compactTypeInfo)
        {
            if (null == rid) { throw new ArgumentNullException(nameof(rid), "A non null RID must be specified for this method to work properly!"); }

            if (compactTypeInfo)
            {
                // With compact type info the high word and low word bytes are copied unchanged.
                return new RId2((ushort)rid.High, rid.Low.High, rid.Low.Low);
            }

            byte lowHigh = rid.Low.High;
            switch (omspTypeSubstituteSpecification)
            {
                case OMSPTypeSubstituteSpecification.FIXED_OFFSETS:
                    // The same offsets as for library UDTs, but added to the high byte of the low
                    // word. Example: 0x05 with COMPLETE_STANDARD gives 0xC5. Byte arithmetic wraps
                    // for inputs of 0x40 and above.
                    lowHigh += 0x40;
                    break;
                case OMSPTypeSubstituteSpecification.PARTIAL_OPTIMIZED:
                    lowHigh += 0x80;
                    break;
                case OMSPTypeSubstituteSpecification.COMPLETE_STANDARD:
                    lowHigh += (0x80 + 0x40);
                    break;
                default:
                    throw new InvalidOperationException("The RID can not be generated!");
            }
            return new RId2((ushort)rid.High, lowHigh, rid.Low.Low);
        }

        /// <summary>
        /// Creates an oms timestamp of the given DateTime structure.
        /// </summary>
        /// <param name="timestamp">The timestamp for which to create the oms timestamp.</param>
        /// <returns>The oms timestamp.</returns>
        [Obsolete("Use the DateTimeExtensions.ConvertESToPLCTime method instead!")]
        public static ulong GetOmsTimestampFromDateTime(DateTime timestamp)
        {
            return timestamp.ConvertESToPLCTime();
        }

        /// <summary>
        /// Caches the load memory size of the IEC block if is part of an OMS+ target. The method considers only the result of a successful last IEC block compilation. The method
        /// removes the load memory size cache if the block is not part of an OMS+ target or if the last compilation of the IEC block is unsucessful.
        /// </summary>
        /// <param name="block">The IEC block for which the load memory size should be cached.</param>
        /// <param name="succeeded">Determines if the block was successfully compiled or not. By default it is true.</param>
        /// <returns>The load memory size of the block. It will be cached at the expando of the block and the property will be intialized with this value.</returns>
        public static long CacheLoadMemorySize(this IIECPLObject block, bool succeeded = true)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // delete load memory size if the block was not successfully compiled or is not part of a OMS+ target with the global
            // property changed when the compilation of the block was not successful the client side property will be set to 0. However, 
            // the expando remains unchanged. For OMS+ target or for blocks that are not part of that type of target the expando data 
            // is also deleted
            // Note, there is no point in determining the OMS version at this place because the object is not connected to targets. As long
            // as we do not have the connection we simply say OMS+ otherwise the code would be quite complicated or is not possible at all.
            // In the current state there is no other value than 0 available it this is the case
            long loadmemsize = succeeded && block.PLC.IsPlusPLC ? block.GetLoadMemoryLength() : 0;

            // cache it through the expando the value will be send to the specific target at the next "send" of the expando cached values
            // like the do of the other expando values as well
            object objloadmemsize = (loadmemsize <= 0) ? null : (object)(uint)loadmemsize;
            ((IExpandoAttributeAccess) block).SetExpandoDataRaw(OMSUtilities.ExpandoLoadMemorySize, objloadmemsize);

            return loadmemsize;
        }

        /// <summary>
        /// Gets the load memory size of a given IEC block. The expando value will be considered only. Blocks are not checked against belonging to a OMS plus target or not.
        /// This check is done only when the block gets compiled. At that time the cachend effects the property as well and the call to get the load memory cachend on the
        /// client site is done. The client sie will look if the expando contains the size value.
        /// </summary>
        /// <param name="block">The block from which to retrieve the cached load memory size.</param>
        /// <returns>The load memory size of the block. This is retrived from the expando if no value can be fonud 0 is returned.</returns>
        public static long GetLoadMemorySize(IIECPLObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // get it from the expando if he exist
            return ((IExpandoAttributeAccess)block).GetExpandoDataRaw<uint>(OMSUtilities.ExpandoLoadMemorySize, 0);
        }
    }
}
