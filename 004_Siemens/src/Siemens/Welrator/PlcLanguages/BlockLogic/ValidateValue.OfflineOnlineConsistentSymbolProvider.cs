/*
 * Resolves a data-block reference, given by DB number, area, bit offset and bit size, into a
 * quoted symbolic name. GetSymbolFromDataBlock first checks the area and looks up exactly one
 * block through the FindDbByNumber delegate. It then requires the block's offline/online status to
 * allow status and runs an absolute-access lookup on that block. An exact member hit yields the
 * root block name plus the member's access path. A hit inside a member yields only the quoted
 * block name, and every other outcome yields null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Linq;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.ValueFormatting;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Determines symbolic information for DB based references in an offline/online consistent way.
    /// </summary>
    /// <remarks>
    /// Because this symbol provider is intended for values it does not support symbol infos for absolute references.
    /// </remarks>
    internal sealed class OfflineOnlineConsistentSymbolProvider : ISymbolProvider
    {
        /// <summary>
        /// Maps a DB number to the blocks found for it; it is injected so the lookup can come from
        /// a PLC object or from any other source.
        /// </summary>
        private Func<int, IIECPLObject[]> FindDbByNumber { get; }
        /// <summary>
        /// Binds the lookup to the PLC's block lookup, restricted to data blocks, and turns the
        /// result into an array.
        /// </summary>
        public OfflineOnlineConsistentSymbolProvider(VELVOTROInfo plc)
            : this(
                (Func<int, IIECPLObject[]>)(
                    dbNumber => plc.Lookup.FindBlocksByAddress(BlockClass.DataBlock, dbNumber).ToArray()))
        {
        }

        public OfflineOnlineConsistentSymbolProvider(Func<int, IIECPLObject[]> findDbByNumber)
        {
            this.FindDbByNumber = findDbByNumber;
        }

        public string GetSymbolFromDataBlock(ISplType referenceType, uint dbNumber, Area area, uint absoluteOffset, uint bitSize)
        {
            if (referenceType == null)
            {
                throw new ArgumentNullException("referenceType");
            }

            // This is the same accepted set as NullSymbolProvider; GetTargetFromArea maps each of
            // these five values, so its throwing default is not reached from here.
            switch (area)
            {
                case Area.Db:
                case Area.InstancDb:
                case Area.InstancDbForInca:
                case Area.InstancDbForLockingVar:
                case Area.InstancDbForHwStandard:
                    break;
                default:
                    throw new ArgumentException(string.Format($"Area {area} is no DB area."));
            }

            // dataBlock is null when the lookup fails; IsStatusPossible then returns false through
            // the null-conditional access, so the method returns null.
            var dataBlock = this.LookUpDataBlock(dbNumber);
            if (!IsStatusPossible(dataBlock))
            {
                // In this case we do not have status information.
                return null;
            }

            // For reference types the referenced type's class is used, so a reference to an Int is
            // looked up as an Int.
            var typeClass = GetTypeOfReference(referenceType);
            // The area selects the access target; for example, InstancDbForLockingVar looks in
            // LDMarker, while Db looks in GlobalDataBlock.
            var findResult = AbsoluteAccess.GeneralAccess(typeClass, (int)absoluteOffset).Into(GetTargetFromArea(area)).HavingSize(bitSize).Lookup(dataBlock);

            if(findResult == null)
            {
				return null;
            }

            if (findResult.Result == AccessLookupResult.Found)
            {
                // The result is the quoted root block name, then a dot, then the member's access
                // path string.
                var dbName = GetDatablockName(findResult);
                var member = findResult.Member.AccessPath.ToString();
                return dbName + "." + member;
            }

            if (findResult.Result == AccessLookupResult.FoundInMiddle)
            {
                // The offset lands inside a member rather than at its start, so only the block
                // itself is named.
                return dataBlock.Name.SurroundWith("\"");
            }

            return null;
        }

        private static TypeClass GetTypeOfReference(ISplType reference)
        {
            var typeClass = reference.TypeClass;
            if (reference is ISplReferenceType referenceType)
            {
                typeClass = referenceType.ReferencedType.TypeClass;
            }

            return typeClass;
        }

        private static bool IsStatusPossible(IIECPLObject dataBlock)
        {
            // A null block, or a CoreObject that is not an IServiceProvider, yields false; a
            // non-null block must be castable to IBusinessLogicObject.
            var serviceProvider = ((IBusinessLogicObject)dataBlock)?.CoreObject as IServiceProvider;
            if (serviceProvider == null)
            {
                return false;
            }

            var offlineOnlineState = serviceProvider.GetService<IOfflineOnlineStatus>();
            return offlineOnlineState.StatusDetails.IsStatusPossible;
        }

        private IIECPLObject LookUpDataBlock(uint dbNumber)
        {
            // A null result, no match or several blocks with the same number all count as not
            // found, so no ambiguous symbol is produced.
            var dbs = this.FindDbByNumber((int)dbNumber);
            if (dbs == null || dbs.Length != 1)
            {
                return null;
            }

            return dbs[0];
        }

        private static string GetDatablockName(IAccessLookupResult result)
        {
            var blockRoot = result.Member.Parent;
            // Walks Parent links up from the member's parent to the topmost element, whose name is
            // the DB name.
            for (; blockRoot.Parent != null; blockRoot = blockRoot.Parent)
            {
                //Search up to block root
            }

            return blockRoot.Name.SurroundWith("\"");
        }

        /// <summary>
        /// InstancDbForInca maps like a global DB and InstancDbForHwStandard like an instance DB.
        /// </summary>
        private static AbsoluteAccessTarget GetTargetFromArea(Area area)
        {
            switch (area)
            {
                case Area.Db:
                case Area.InstancDbForInca:
                    return AbsoluteAccessTarget.GlobalDataBlock;
                case Area.InstancDb:
                case Area.InstancDbForHwStandard:
                    return AbsoluteAccessTarget.InstanceDataBlock;
                case Area.InstancDbForLockingVar:
                    return AbsoluteAccessTarget.LDMarker;
                default:
                    throw new ArgumentException("Unhandled DB area.", "area");
            }
        }
    }
}
