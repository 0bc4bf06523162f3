/*
 * Reads member values out of a block snapshot or an online binary. Each public constructor first
 * loads up to three byte buffers (classic, retain, volatile) into value readers kept in an array
 * indexed by parameter area, then picks an offset provider that maps a member to an area, offset
 * and bit size. GetValue, GetBulkValue and GetSnapshotReaderForMember all resolve the member
 * through that provider and then reposition the one reader held for that area. Because that reader
 * is shared, a reader returned earlier is moved by the next call. UpdateOffsetProvider swaps only
 * the provider and keeps the loaded buffers.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.ResourceHandling;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal sealed class SnapshotDataAccess : ISnapshotDataAccess
    {
        #region Interface ISnapshotDataAccess

        /// <summary>
        /// Buffers are loaded before the provider is chosen. The provider can end up null, and then
        /// every read yields "---" or null instead of throwing.
        /// </summary>
        public SnapshotDataAccess(IDeclaration decl, ISnapshotData snapshot, IValueFormatterFactory valueFormatterFactory)
            : this(decl, valueFormatterFactory)
        {
            if (snapshot == null)
            {
                throw new ArgumentNullException("snapshot");
            }

            LoadData(snapshot);
            OffsetProvider = GetOffsetProvider(decl, snapshot);
        }


        public SnapshotDataAccess(
            IDeclaration decl, OnlineBinary onlineBinary, ISignatureFacade signatureFacade, IValueFormatterFactory valueFormatterFactory)
            : this(decl, valueFormatterFactory)
        {
            if (onlineBinary == null)
            {
                throw new ArgumentNullException("onlineBinary");
            }

            if (signatureFacade == null)
            {
                throw new ArgumentNullException("signatureFacade");
            }

            // The data is loaded before the signature check, so a mismatch throws only after the
            // readers are built, and the object is then discarded.
            LoadData(onlineBinary);
            ulong signature = signatureFacade.GetStructureSignature(decl.CoreObject);
            // Only a binary whose structure signature equals the declaration's current signature
            // is accepted, so this path always uses CurrentOffsetProvider.
            if (signature != onlineBinary.StructureModified)
            {
                throw new BlockInterfaceException("Cannot create snapshot data access for an out of date online binary");
            }

            OffsetProvider = new CurrentOffsetProvider();
        }


        /// <summary>
        /// Returns string.Empty for members that have no single value of their own, and "---" when
        /// the value cannot be located, read or formatted.
        /// </summary>
        public string GetValue(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            ITypeData snapshotRelevantTypeData = member.TypeData;

            // Arrays are always skipped. A non-elementary type is skipped unless its operand type
            // is DBANY, so a struct yields empty while a DBANY member is formatted.
            if (snapshotRelevantTypeData.IsArray
                || (!TypeDataUtilities.IsElementary(snapshotRelevantTypeData)
                    && snapshotRelevantTypeData.OperandType != Types.DOLExternal.TypeSystem.TypeClass.TypeClass_DBANY))
            {
                return string.Empty;
            }

            // Stateless members carry no value in the snapshot.
            if (member.TypeData.Kind == TypeDataKind.Stateless)
            {
                // does not have value
                return string.Empty;
            }

            if (OffsetProvider == null)
            {
                return "---";
            }

            SnapshotOffset offset = OffsetProvider.GetOffset(member);
            if (!offset.HasOffset)
            {
                return "---";
            }

            try
            {
                IValueReader valueReader = GetValueReader(offset.Remanence, offset.Offset, offset.BitSize);
                if (valueReader == null)
                {
                    return "---";
                }

                const bool expandSingleByteEnums = true;

                var valueTypeClass = PredefinedType.GetBaseType(
                    snapshotRelevantTypeData.BaseOperandType, expandSingleByteEnums
                );

                // Every call uses the one formatter created in the constructor, with its default
                // format for the member's base type.
                Format defaultFormat = m_ValueFormatter.GetDefaultFormat(valueTypeClass);
                string result = m_ValueFormatter.Format(valueReader, valueTypeClass, defaultFormat, FormatFlags.None);
                if (result == null)
                {
                    return "---";
                }

                // An empty formatted result shows "---" for a leaf member, but stays empty for a
                // member with children.
                if (string.IsNullOrEmpty(result))
                {
                    return (member.ChildrenCount == 0)
                        ? "---" : string.Empty;
                }

                return result;
            }
            catch (EndianBufferIndexOutOfRangeException)
            {
                // An offset or size that runs past the end of the area buffer surfaces here and is
                // shown as "---" rather than thrown.
                return "---";
            }
        }

        /// <summary>
        /// Unlike GetValue, a null member returns null instead of throwing. It also returns null
        /// for a non-positive count, a missing provider or offset, a stateless member or an area
        /// with no data. Otherwise it reads byteCount bytes from the member's position.
        /// </summary>
        public byte[] GetBulkValue(IMember member, int byteCount)
        {
            if (byteCount <= 0 || member == null)
            {
                return null;
            }

            if (OffsetProvider == null)
            {
                return null;
            }

            SnapshotOffset offset = OffsetProvider.GetOffset(member);
            if (!offset.HasOffset || member.TypeData.Kind == TypeDataKind.Stateless)
            {
                return null;
            }

            IValueReaderPrivate valueReader = GetValueReader(offset.Remanence, offset.Offset, offset.BitSize);
            if (valueReader == null)
            {
                return null;
            }

            return valueReader.ReadBytes(byteCount);
        }

        #endregion

        #region internal

        /// <summary>
        /// Null when the snapshot layout could not be resolved. Callers then get "---" or null from
        /// the read methods.
        /// </summary>
        internal IOffsetProvider OffsetProvider { get; private set; }

        #endregion

        #region Support

        /// <summary>
        /// Shared by both public constructors to validate the declaration and the factory, and to
        /// create the formatter used for all formatting.
        /// </summary>
        private SnapshotDataAccess(IDeclaration decl, IValueFormatterFactory valueFormatterFactory)
        {
            m_Declaration = decl ?? throw new ArgumentNullException("decl");

            if (valueFormatterFactory == null)
            {
                throw new ArgumentNullException("valueFormatterFactory");
            }
            m_ValueFormatter = valueFormatterFactory.CreateValueFormatter();
        }

        private IOffsetProvider GetOffsetProvider(IDeclaration decl, ISnapshotData snapshot)
        {
            // Equal timestamps mean the snapshot was taken with the declaration's current
            // structure, so current offsets apply directly.
            if (decl.BlockTimestamps.StructureModified == snapshot.SnapshotTimestamp)
            {
                return new CurrentOffsetProvider();
            }

            // A snapshot of an older structure needs its linked offset object. Without one no
            // provider can be built.
            ICoreObject offsetData = snapshot.CoreObject.GetLinkedObject(Model.Structures.SnapshotData.ProvidingOffsets);
            if (offsetData == null)
            {
                return null;
            }

            // Data blocks get two special cases: a fallback data view built from the current
            // declaration, and a remanence area derived from the snapshot buffers.
            bool isDBOfTypeSnapshotOrRetain = (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.DATA_BLOC);

            IMemberDataView memberDataView = null;

            // The data view is preferably built from the business logic of the linked offset
            // object. It is built from the current declaration only for data blocks.
            IVersionElement declBusinessLogic = offsetData.GetBusinessLogic<IVersionElement>("BlockInterface.Factory");

            if (declBusinessLogic != null)
            {
                memberDataView = declBusinessLogic.CreateDataView(
                ViewElements.Types | ViewElements.Tags | ViewElements.ExpandedTags | ViewElements.Levels);
            }
            else if (isDBOfTypeSnapshotOrRetain)
            {
                memberDataView = Utilities.CreateDataView(decl, ViewElements.Types | ViewElements.ExpandedTags | ViewElements.Levels);
            }

            if (memberDataView == null)
            {
                return null;
            }

            // Non-data blocks pass the enum's zero value as the area.
            var dbArea = isDBOfTypeSnapshotOrRetain ? GetDbOfTypeSnapshotRemanence(snapshot) : 0;

            return new OutOfDateOffsetProvider(memberDataView, dbArea);
        }

        /// <summary>
        /// Takes the first non-empty buffer in the order classic, retain, volatile. For example, an
        /// empty classic buffer and a 12-byte retain buffer give Retain. It throws when all three
        /// are missing or empty.
        /// </summary>
        private DOLExternal.ParameterArea GetDbOfTypeSnapshotRemanence(ISnapshotData snapshot)
        {
            if (snapshot.ClassicBuffer != null && snapshot.ClassicBuffer.Length > 0)
            {
                return DOLExternal.ParameterArea.Classic;
            }
            if (snapshot.RetainBuffer != null && snapshot.RetainBuffer.Length > 0)
            {
                return DOLExternal.ParameterArea.Retain;
            }
            if (snapshot.VolatileBuffer != null && snapshot.VolatileBuffer.Length > 0)
            {
                return DOLExternal.ParameterArea.Volatile;
            }

            throw new BlockInterfaceException(string.Format("could not get remanence from snapshot {0}", snapshot));
        }

        /// <summary>
        /// Only the offset provider is recomputed. The buffers loaded at construction stay in use
        /// even if this snapshot holds different data.
        /// </summary>
        public void UpdateOffsetProvider(ISnapshotData snapshot)
        {
            if (snapshot == null)
            {
                throw new ArgumentNullException("snapshot");
            }

            OffsetProvider = GetOffsetProvider(m_Declaration, snapshot);
        }

        private void LoadData(OnlineBinary data)
        {
            LoadData(data.ClassicData, data.RetainData, data.VolatileData);
        }

        private void LoadData(ISnapshotData data)
        {
            // Each buffer present is read into an array. A missing one stays null and its area
            // slot is left empty.
            byte[] classicData = (data.ClassicBuffer != null) ? data.ClassicBuffer.ReadToArray() : null;
            byte[] retainData = (data.RetainBuffer != null) ? data.RetainBuffer.ReadToArray() : null;
            byte[] volatileData = (data.VolatileBuffer != null) ? data.VolatileBuffer.ReadToArray() : null;

            LoadData(classicData, retainData, volatileData);
        }

        private void LoadData(byte[] classicData, byte[] retainData, byte[] volatileData)
        {
            // There are four slots indexed by the area's integer value. A fresh array on each load
            // drops readers from earlier data.
            ValueReaders = new IValueReaderPrivate[4];

            LoadData(classicData, DOLExternal.ParameterArea.Classic);
            LoadData(retainData, DOLExternal.ParameterArea.Retain);
            LoadData(volatileData, DOLExternal.ParameterArea.Volatile);
        }

        private void LoadData(byte[] data, DOLExternal.ParameterArea remanence)
        {
            // Null or empty data leaves the area's slot null, so reads from that area return null
            // or "---".
            if (data == null || data.Length == 0)
            {
                return;
            }

            // Bytes are swapped only for retain and volatile data of a little-endian declaration.
            // Classic data is never swapped.
            bool swap = remanence != DOLExternal.ParameterArea.Classic
                                    && m_Declaration.Endian == Siemens.Welrator.Lang.BlockInterface.Endian.Little;

            EndianBuffer buffer = EndianBuffer.CreateBuffer(swap);
            buffer.Buffer = data;
            ValueReaders[(int)remanence] = new ValueReader(buffer);
        }

        /// <summary>
        /// Returns the shared area reader already positioned at the member's value, or null when no
        /// provider, offset or area data exists.
        /// </summary>
        public IValueReaderPrivate GetSnapshotReaderForMember(IMember member)
        {
            if (OffsetProvider == null)
            {
                return null;
            }

            SnapshotOffset offset = OffsetProvider.GetOffset(member);
            if (!offset.HasOffset)
            {
                return null;
            }

            return GetValueReader(offset.Remanence, offset.Offset, offset.BitSize);
        }

        #endregion

        #region private

        /// <summary>
        /// Repositions and returns the same reader instance for the area rather than a new one, so
        /// callers must use it before the next lookup.
        /// </summary>
        private IValueReaderPrivate GetValueReader(DOLExternal.ParameterArea remanence, int offset, int size)
        {
            // The null-conditional guards against the array being unset, which is the case before
            // any LoadData call.
            IValueReaderPrivate reader = ValueReaders?[(int)remanence];

            if (reader == null)
            {
                return null;
            }

            reader.SetToValue(offset, size);
            return reader;
        }

        /// <summary>
        /// Populated by LoadData. Slots for areas without data hold null.
        /// </summary>
        private IValueReaderPrivate[] ValueReaders { get; set; }

        private readonly IValueFormatter m_ValueFormatter;


        private readonly IDeclaration m_Declaration;


        #endregion
    }
}
