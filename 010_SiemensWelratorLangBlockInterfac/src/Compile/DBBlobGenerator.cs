/*
 * Builds the three initial-value byte images of a data block declaration (classic, retain and
 * volatile) and stores them on a CompileResult. GenerateDataBlobs is the entry point: it creates a
 * generator whose constructor sizes one CoreBlob per memory area from the block layout and
 * attaches an endian-aware writer to each. It then fills the blobs in a fixed order: type defaults
 * and the volatile type coding, then start values, then optional snapshot values, then plus-alarm
 * IDs. Every positioned write goes through GetWriter, which picks the area's writer from a
 * member's remanence and seeks to the member's bit offset divided by 8. The blobs reach the result
 * only when every step succeeds, and any writers that were created are disposed whatever the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Plugin;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.DataBlockBlobs;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.Commons.RIds.Lib;
using Siemens.Welrator.Lang.Infrastructure.DI;
using Siemens.Welrator.Lang.Infrastructure.DI.BlockInterface.Compile;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Framework;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
   /// <summary>
   /// Instances exist only inside GenerateDataBlobs; the constructor is private and the generator's
   /// state lives for one generation run.
   /// </summary>
   internal sealed class DBBlobGenerator
   {
      /// <summary>
      /// True for a little-endian declaration. It applies to the retain and volatile writers and to
      /// bulk writes outside the classic area, never to the classic writer.
      /// </summary>
      private readonly bool m_IsLittleEndian;
      /// <summary>
      /// Maps a member to its memory area and bit offset. It is chosen once in the constructor,
      /// between the classic and the optimized calculation.
      /// </summary>
      private readonly Func<IMember, AbsoluteOffsetInfo> m_OffsetCalculator;
      private readonly IValueErrorLogger m_ErrorLogger;
      /// <summary>
      /// Not readonly because GetAlarmSynchronizer fills it on first use.
      /// </summary>
      private IAlarmSynchronizer m_AlarmSynchronizer;
      /// <summary>
      /// Used for finding members by name and as the source of the block memory layout.
      /// </summary>
      private readonly FastFindDataView m_DataView;
      /// <summary>
      /// Each blob is paired with the writer declared after it, which writes into the blob's
      /// stream. On success the blobs outlive their writers, because they are handed to the result.
      /// </summary>
      private readonly CoreBlob m_ClassicMemory;
      private readonly IEndianBinaryWriter m_ClassicWriter;
      private readonly CoreBlob m_RetainMemory;
      private readonly IEndianBinaryWriter m_RetainWriter;
      private readonly CoreBlob m_VolatileMemory;
      private readonly IEndianBinaryWriter m_VolatileWriter;

      /// <summary>
      /// Returns true only when all steps succeed and the blobs are assigned to result. A false
      /// return leaves at least one value error or a BlobGenerationFailed internal error in
      /// result.Messages. A null argument, a non-DB declaration or one without offset storage
      /// throws before any work starts.
      /// </summary>
      public static bool GenerateDataBlobs(IDeclaration decl, CompileResult result, bool updateErrors = true, ISnapshotDataAccess snapshot = null)
      {
         if (decl == null)
         {
            throw new ArgumentNullException("decl");
         }
         if (result == null)
         {
            throw new ArgumentNullException("result");
         }
         if (!decl.IsDB)
         {
            throw new ArgumentException(string.Format("DbBlobGeneration called with a non-DB block! (Block was {0})", decl.BlockType), "decl");
         }
         if (!decl.HasOffsetStorage)
         {
            throw new ArgumentException("no offsets available", "decl");
         }
         DBBlobGenerator dBBlobGenerator = null;
         bool indexOutOfRange = false;
         bool result2;
         // The header update, the type defaults, the value writes and the error logging all run
         // inside one storage transaction while block timestamp changes are locked out.
         using (decl.BlockTimestamps.LockoutChanges())
         {
            using (((IDeclarationStorage)decl).Transaction())
            {
               try
               {
                  // With updateErrors false, errors are collected in a standalone ErrorDictionary
                  // instead of an ErrorStoreLogger built on the declaration. Either logger is
                  // cleared first and later copied into result.
                  IValueErrorLogger valueErrorLogger = ((!updateErrors) ? ((IValueErrorLogger)new ErrorDictionary()) : ((IValueErrorLogger)new ErrorStoreLogger(decl)));
                  valueErrorLogger.ClearErrors();
                  dBBlobGenerator = new DBBlobGenerator(decl, valueErrorLogger);
                  if (decl.BlockTypeFamily == BlockTypeFamily.SYMBOLIC)
                  {
                     // Symbolic blocks get their header refreshed through the generator's data
                     // view before any bytes are written.
                     decl.UpdateArrayDbHeader(dBBlobGenerator.m_DataView);
                  }
                  // Order matters here. Defaults are written first so that start values, snapshot
                  // values and alarm IDs written later overwrite them at the same offsets.
                  dBBlobGenerator.WriteTypeDefaultValues();
                  if (!dBBlobGenerator.WriteValues())
                  {
                     valueErrorLogger.AddErrorsToCompileResult(result);
                     // If the logged value errors added nothing to result, a generic internal
                     // error is added so that this false return always carries a message.
                     if (!result.HasErrors)
                     {
                        CompilerMessage compilerMessage = CompilerErrorFactory.CreateInternalError(InternalErrorCodes.BlobGenerationFailed);
                        result.Messages.Add(compilerMessage);
                     }
                     result2 = false;
                  }
                  else if (snapshot != null && !dBBlobGenerator.CopyValuesFromSnapshot(snapshot))
                  {
                     CompilerMessage compilerMessage2 = CompilerErrorFactory.CreateInternalError(InternalErrorCodes.BlobGenerationFailed);
                     result.Messages.Add(compilerMessage2);
                     result2 = false;
                  }
                  else if (!dBBlobGenerator.WritePlusAlarms())
                  {
                     CompilerMessage compilerMessage3 = CompilerErrorFactory.CreateInternalError(InternalErrorCodes.BlobGenerationFailed);
                     result.Messages.Add(compilerMessage3);
                     result2 = false;
                  }
                  else
                  {
                     // This is the only path that assigns the blobs. Value warnings are still
                     // copied into result after the assignment.
                     dBBlobGenerator.WriteBuffersToCompileResult(result);
                     valueErrorLogger.AddErrorsToCompileResult(result);
                     result2 = true;
                  }
               }
               catch (IndexOutOfRangeException)
               {
                  if (BlockInterfaceContext.NUnitTest)
                  {
                     throw;
                  }
                  indexOutOfRange = true;
                  result2 = false;
               }
               catch (Exception inner)
               {
                  throw new BlockInterfaceException("Cannot create DB blobs of " + decl, inner);
               }
               finally
               {
                  // The null-conditional call is needed because the constructor may throw before
                  // the generator is assigned.
                  dBBlobGenerator?.DisposeWriter();
               }
            }
         }
         if (indexOutOfRange)
         {
            CompilerMessage compilerMessage4 = CompilerErrorFactory.CreateInternalError(InternalErrorCodes.BlobGenerationFailed);
            result.Messages.Add(compilerMessage4);
         }
         return result2;
      }

      private IDeclaration Declaration { get; }

      /// <summary>
      /// Area sizes in the layout are in bits and are divided by 8 for the blob lengths. For
      /// example, a ClassicAreaSize of 160 gives a 20-byte classic blob.
      /// </summary>
      private DBBlobGenerator(IDeclaration decl, IValueErrorLogger errorLogger)
      {
         Declaration = decl;
         m_IsLittleEndian = decl.Endian == Endian.Little;
         ViewElements viewElements = ViewElements.Locals | ViewElements.OptinalParameters | ViewElements.Predefined;
         m_DataView = new FastFindDataView(decl, viewElements);
         IBlockLayout block = m_DataView.BlockMemoryLayout.Block;
         if (block == null)
         {
            // A declaration whose data view has no block layout cannot be sized, so construction
            // fails here.
            throw new BlockInterfaceException(string.Concat(decl, ": no offsets available"));
         }
         m_ClassicMemory = new CoreBlob();
         m_ClassicMemory.SetLength(block.ClassicAreaSize / 8);
         // The classic writer is always big-endian, regardless of the declaration's endianness.
         m_ClassicWriter = CreateBinaryWriter(m_ClassicMemory.GetStream(BlobMode.AccessInside, FileAccess.ReadWrite), littleEndian: false);
         m_VolatileMemory = new CoreBlob();
         m_VolatileMemory.SetLength(block.VolatileAreaSize / 8);
         m_VolatileWriter = CreateBinaryWriter(m_VolatileMemory.GetStream(BlobMode.AccessInside, FileAccess.ReadWrite), m_IsLittleEndian);
         m_RetainMemory = new CoreBlob();
         m_RetainMemory.SetLength(block.RetainAreaSize / 8);
         m_RetainWriter = CreateBinaryWriter(m_RetainMemory.GetStream(BlobMode.AccessInside, FileAccess.ReadWrite), m_IsLittleEndian);
         AbsoluteOffsetCalculator absoluteOffsetCalculator = new AbsoluteOffsetCalculator();
         // Classic PLCs use the classic absolute offset; every other declaration uses the
         // optimized offset with an undefined parameter area.
         if (decl.IsClassicPLC)
         {
            m_OffsetCalculator = (IMember m) => absoluteOffsetCalculator.GetClassicAbsoluteOffset((Member)m, false, true);
         }
         else
         {
            m_OffsetCalculator = (IMember m) => absoluteOffsetCalculator.GetOptimizedAbsoluteOffset((Member)m, ParameterArea.Undefined, true, false);
         }
         m_ErrorLogger = errorLogger;
      }

      private IEndianBinaryWriter CreateBinaryWriter(Stream stream, bool littleEndian)
      {
         return EndianBinaryWriterBootstrap.CreateEndianBinaryWriter(stream, littleEndian);
      }

      /// <summary>
      /// Disposes only the writers. The blobs stay alive because WriteBuffersToCompileResult may
      /// already have handed them to the result.
      /// </summary>
      private void DisposeWriter()
      {
         ((IDisposable)m_ClassicWriter)?.Dispose();
         ((IDisposable)m_RetainWriter)?.Dispose();
         ((IDisposable)m_VolatileWriter)?.Dispose();
      }

      /// <summary>
      /// Hands the blobs themselves to the result, not copies. The generator must not write to them
      /// afterwards.
      /// </summary>
      private void WriteBuffersToCompileResult(CompileResult result)
      {
         result.ClassicDataBlob = m_ClassicMemory;
         result.RetainDataBlob = m_RetainMemory;
         result.VolatileDataBlob = m_VolatileMemory;
      }

      /// <summary>
      /// Overwrites the compiled values of elementary and DTL members with values read from the
      /// snapshot, at each member's own offset.
      /// </summary>
      public bool CopyValuesFromSnapshot(ISnapshotDataAccess snapshot)
      {
         foreach (IMember item in MemberUtilities.RecursiveAll<IMember>(m_DataView))
         {
            ITypeData typeData = item.TypeData;
            // Array members themselves are skipped. RecursiveAll still yields whatever nested
            // members the view contains, so those are handled on their own.
            if (typeData.IsArray)
            {
               continue;
            }
            if (TypeDataUtilities.IsElementary(typeData) || typeData.OperandType == TypeClass.DTL)
            {
               AbsoluteOffsetInfo absoluteOffset = GetAbsoluteOffset(item);
               if (!absoluteOffset.HasOffset)
               {
                  continue;
               }
               IValueReaderPrivate snapshotReaderForMember = snapshot.GetSnapshotReaderForMember(item);
               if (snapshotReaderForMember != null)
               {
                  IEndianBinaryWriter writer = GetWriter(absoluteOffset);
                  if (writer != null)
                  {
                     // Offset % 8 is the bit within the byte, which only BOOL uses. For example, a
                     // bit offset of 83 positions the writer at byte 10, and the value is written
                     // to bit 3.
                     WriteValue(writer, snapshotReaderForMember, typeData.BaseOperandType, typeData.MaxStringLength, absoluteOffset.Offset % 8);
                  }
               }
            }
         }
         // Returns true after the loop in every case. Members lacking an offset, a snapshot reader
         // or a writer keep the bytes written earlier.
         return true;
      }

      /// <summary>
      /// Reads one value of the given type from reader and writes it at the writer's current
      /// position with the matching width. Many type classes share a width group; for example, DINT
      /// and TIME are both copied as 32-bit signed values.
      /// </summary>
      private void WriteValue(IEndianBinaryWriter buffer, IValueReaderPrivate reader, TypeClass type, int stringLength, int bitOffset = 0)
      {
         switch (type)
         {
            case TypeClass.LREAL:
               buffer.WriteDouble64(reader.ReadDouble());
               break;
            case TypeClass.REAL:
               buffer.WriteFloat32(reader.ReadFloat());
               break;
            case TypeClass.DINT:
            case TypeClass.TIME:
               buffer.WriteInt32(reader.ReadInt32());
               break;
            case TypeClass.INT:
               buffer.WriteInt16(reader.ReadInt16());
               break;
            case TypeClass.SINT:
               buffer.WriteInt8(reader.ReadSByte());
               break;
            case TypeClass.LINT:
            case TypeClass.LTIME:
            case TypeClass.ULINT:
            case TypeClass.LWORD:
            case TypeClass.LTIME_OF_DAY:
            case TypeClass.LDATE_AND_TIME:
            case TypeClass.ConfigVariableTime:
               buffer.WriteInt64(reader.ReadInt64());
               break;
            case TypeClass.DATE_AND_TIME:
               buffer.WriteDateAndTime(reader.ReadDateAndTime());
               break;
            case TypeClass.UDINT:
            case TypeClass.DWORD:
            case TypeClass.TIME_OF_DAY:
            case TypeClass.UTIME:
            case TypeClass.ErrorEvent:
            {
               uint value2 = reader.ReadUInt32();
               buffer.WriteUInt32(value2);
               break;
            }
            case TypeClass.UINT:
            case TypeClass.WORD:
            case TypeClass.S5TIME:
            case TypeClass.DATE:
            // Void, Unknown, Enum, Timer, Counter, the ANY_* classes and NUM are all copied as
            // 16-bit unsigned values.
            case TypeClass.Void:
            case TypeClass.LADDRESS:
            case TypeClass.ANY_NUM:
            case TypeClass.ANY_INT:
            case TypeClass.ANY_REAL:
            case TypeClass.NUM:
            case TypeClass.Unknown:
            case TypeClass.Enum:
            case TypeClass.Timer:
            case TypeClass.Counter:
            {
               ushort value3 = reader.ReadUInt16();
               buffer.WriteUInt16(value3);
               break;
            }
            case TypeClass.USINT:
            case TypeClass.BYTE:
            case TypeClass.CHAR:
            case TypeClass.ErrorID:
            {
               byte value4 = reader.ReadByte();
               buffer.WriteUInt8(value4);
               break;
            }
            case TypeClass.BOOL:
            {
               bool value = reader.ReadBool();
               // bitOffset selects the bit inside the current byte; every other case ignores it.
               buffer.WriteBool(value, bitOffset);
               break;
            }
            case TypeClass.POINTER:
            {
               S7Pointer value5 = reader.ReadPointer();
               buffer.WritePointer(value5);
               break;
            }
            case TypeClass.ANY:
            {
               S7Any value6 = reader.ReadAny();
               buffer.WriteAny(value6);
               break;
            }
            case TypeClass.DTL:
            {
               S7DateLTime value7 = reader.ReadDTL();
               buffer.WriteDTL(value7);
               break;
            }
            case TypeClass.WSTRING:
            {
               byte[] value8 = reader.ReadWString();
               // stringLength is the declared maximum length, narrowed to ushort for the writer.
               buffer.WriteWString(value8, (ushort)stringLength);
               break;
            }
            case TypeClass.STRING_BYTEARRAY:
            {
               byte[] value3 = reader.ReadString();
               buffer.WriteString(value3, (ushort)stringLength);
               break;
            }
            case TypeClass.WCHAR:
            {
               // WCHAR is read as a raw 16-bit number and written as a 16-bit character.
               UInt16 value = reader.ReadUInt16();
               buffer.WriteChar16((char)value);
               break;
            }
            default:
               // Any type class not listed above throws, and GenerateDataBlobs wraps the
               // exception.
               throw new ArgumentException("OperandType is unknown", "type");
         }
      }

      /// <summary>
      /// Writes the start values supplied by ValueAccess into the blobs. It returns true when there
      /// are no values at all, and false when any non-bulk value fails to convert.
      /// </summary>
      private bool WriteValues()
      {
         IValuePartManager valueAccess = Declaration.ValueAccess;
         IDictionary<string, Value> allValues = valueAccess.GetAllValues(true);
         if (allValues == null || allValues.Count == 0)
         {
            return true;
         }
         // Bulk values are written in their own pass first; the loop below skips them.
         WriteBulkValues(allValues);
         // Set when at least one conversion fails; the method returns its negation.
         bool result = false;
         foreach (KeyValuePair<string, Value> item in allValues)
         {
            if (item.Value is BulkValue)
            {
               continue;
            }
            Member member = m_DataView.Find(item.Key);
            // Names not found in the view are skipped, as are members in the SystemDB section.
            if (member == null || member.Section == Section.SystemDB)
            {
               continue;
            }
            ITypeDataPrivate typeDataPrivate = member.TypeDataPrivate;
            // The check compares text. For example, "FALSE" for a BOOL or "0" for an INT counts as
            // a type default, and such literal values are skipped before conversion, so they are
            // neither checked nor logged.
            bool isTypeDefault = IsTypeDefaultValue(item.Value.GetStringValue(), typeDataPrivate.OperandType);
            if (isTypeDefault && item.Value is LiteralValue)
            {
               continue;
            }
            AbsoluteOffsetInfo absoluteOffset = m_DataView.GetAbsoluteOffset(m_OffsetCalculator);
            // Values whose offset lookup yields no offset are skipped.
            if (!absoluteOffset.HasOffset)
            {
               continue;
            }
            ICompileMessage message;
            IInitInfo initInfo = valueAccess.ConvertValue(member, item.Value, out message, false);
            // Conversion messages are logged against the member only when HasStartValue reports a
            // value for this key.
            if (valueAccess.HasStartValue(item.Key))
            {
               m_ErrorLogger.Log(member.MemberID, message);
            }
            // A null conversion result, or a message that is not a warning, counts as a failure; a
            // warning alone does not.
            if (initInfo == null || (message != null && !message.Warning))
            {
               result = true;
            }
            else if (!isTypeDefault)
            {
               IEndianBinaryWriter writer = GetWriter(absoluteOffset);
               // Only strings, DTL and elementary types are written here; other converted values
               // produce no bytes.
               if (typeDataPrivate.IsAnyString || typeDataPrivate.IsType(TypeClass.DTL) || TypeDataUtilities.IsElementary(typeDataPrivate))
               {
                  writer.WriteValue(initInfo, typeDataPrivate.BaseOperandType, typeDataPrivate.MaxStringLength, absoluteOffset.Offset);
               }
            }
         }
         return !result;
      }

      /// <summary>
      /// Writes each BulkValue whose member exists and has an offset. The element count comes from
      /// the member's array dimensions.
      /// </summary>
      private void WriteBulkValues(IDictionary<string, Value> values)
      {
         foreach (KeyValuePair<string, Value> value in values)
         {
            if (!(value.Value is BulkValue bulkValue))
            {
               continue;
            }
            Member member = m_DataView.Find(value.Key);
            if (!(member == null))
            {
               AbsoluteOffsetInfo absoluteOffset = GetAbsoluteOffset(member);
               if (absoluteOffset.HasOffset)
               {
                  IEndianBinaryWriter writer = GetWriter(absoluteOffset);
                  // Bulk bytes stay in their stored order only for a little-endian declaration
                  // outside the classic area, matching the classic writer, which is always
                  // big-endian.
                  bool littleEndian = m_IsLittleEndian && absoluteOffset.Remanence != ParameterArea.Classic;
                  WriteBulkValue(writer, TypeDataUtilities.ElementCount(member.TypeDataPrivate.ArrayDimensions, true), bulkValue, littleEndian);
               }
            }
         }
      }

      /// <summary>
      /// elementCount arrives as a number of array elements. For WORD and DWORD it is turned into a
      /// byte count and then clamped to the length of the data.
      /// </summary>
      private static void WriteBulkValue(IEndianBinaryWriter buffer, uint elementCount, BulkValue bulkValue, bool littleEndian)
      {
         byte[] bulkValues = bulkValue.BulkValues;
         TypeClass bulkValueType = bulkValue.BulkValueType;
         uint byteIndex;
         switch (bulkValueType)
         {
            // Example: 3 WORD elements become 6 bytes. If only 4 bytes of data exist, 4 are used,
            // and on a big-endian target they are written in the order 1, 0, 3, 2, swapping each
            // pair.
            case TypeClass.WORD:
               elementCount *= 2u;
               if (bulkValues.Length < elementCount)
               {
                  elementCount = (uint)bulkValues.Length;
               }
               if (littleEndian)
               {
                  WriteBulkBytes(buffer, elementCount, bulkValues);
                  break;
               }
               for (byteIndex = 0u; byteIndex < elementCount; byteIndex += 2)
               {
                  buffer.WriteUInt8(bulkValues[byteIndex + 1]);
                  buffer.WriteUInt8(bulkValues[byteIndex]);
               }
               break;
            // DWORD works the same way with 4-byte groups. A big-endian target receives each group
            // reversed, as bytes 3, 2, 1, 0.
            case TypeClass.DWORD:
               elementCount *= 4u;
               if (bulkValues.Length < elementCount)
               {
                  elementCount = (uint)bulkValues.Length;
               }
               if (littleEndian)
               {
                  WriteBulkBytes(buffer, elementCount, bulkValues);
                  break;
               }
               for (byteIndex = 0u; byteIndex < elementCount; byteIndex += 4)
               {
                  buffer.WriteUInt8(bulkValues[byteIndex + 3]);
                  buffer.WriteUInt8(bulkValues[byteIndex + 2]);
                  buffer.WriteUInt8(bulkValues[byteIndex + 1]);
                  buffer.WriteUInt8(bulkValues[byteIndex]);
               }
               break;
            // Only BYTE, WORD and DWORD bulk types are accepted.
            default:
               throw new NotSupportedException("Unsupported bulk value operand type: " + bulkValue.BulkValueType);
            case TypeClass.BYTE:
               WriteBulkBytes(buffer, elementCount, bulkValues);
               break;
         }
      }

      /// <summary>
      /// Writes at most elementCount bytes. For example, 10 bytes with an elementCount of 6 writes
      /// the first 6, while data shorter than elementCount is written whole.
      /// </summary>
      private static void WriteBulkBytes(IEndianBinaryWriter buffer, uint elementCount, byte[] bulkValues)
      {
         if (elementCount < bulkValues.Length)
         {
            byte[] truncatedValues = new byte[elementCount];
            Array.Copy(bulkValues, truncatedValues, elementCount);
            bulkValues = truncatedValues;
         }
         buffer.WriteByteArray(bulkValues);
      }

      /// <summary>
      /// Writes the per-type default content for the whole view. Then, when the volatile area has
      /// any bytes, it puts a 32-bit type coding at volatile byte 0.
      /// </summary>
      private void WriteTypeDefaultValues()
      {
         WriteTypeDefaultValues(m_DataView);
         if (m_VolatileMemory.Length == 0)
         {
            return;
         }
         IDeclaration instance = Declaration;
         // Symbolic blocks use the extended array-DB coding instead of the block coding below.
         if (instance.BlockTypeFamily == BlockTypeFamily.SYMBOLIC)
         {
            WriteExtendedTypeCoding();
            return;
         }
         // An instance DB is coded from the declaration that GetSourceDeclaration returns for it,
         // not from its own block.
         if (instance.IsInstanceDB)
         {
            instance = Utilities.GetSourceDeclaration(instance);
         }
         // Example: a non-library block of class DB numbered 5 is coded as (3 << 24) | 5 =
         // 0x03000005.
         uint value = GenerateTypeCoding(instance.BlockLogicObject);
         IEndianBinaryWriter writer = GetWriter(ParameterArea.Volatile);
         writer.Pos = 0L;
         writer.WriteUInt32(value);
      }

      /// <summary>
      /// Writes the array-DB coding at volatile byte 0. When GenerateArrayDbTypeCoding reports a
      /// nonzero original block number (library UDT elements), that number is written right after
      /// it, at byte 4.
      /// </summary>
      private void WriteExtendedTypeCoding()
      {
         IEndianBinaryWriter writer = GetWriter(ParameterArea.Volatile);
         writer.Pos = 0L;
         uint origBlockNum;
         uint value = GenerateArrayDbTypeCoding(Declaration, out origBlockNum);
         writer.WriteUInt32(value);
         if (origBlockNum != 0)
         {
            writer.WriteUInt32(origBlockNum);
         }
      }

      /// <summary>
      /// Walks container recursively. It writes defaults for the members that need specific content
      /// and then descends into structured members.
      /// </summary>
      private void WriteTypeDefaultValues(IMemberContainer container)
      {
         ILineContainer lineContainer = ((IMemberContainerPrivate)container).GetLineContainer();
         // HasNoTypeDefaultValues returns true only when the container's children part exists, is
         // not a block part, lacks the VendorSpec flag, and the container is not a declaration
         // with multi-FBs. Such containers are skipped entirely.
         if (HasNoTypeDefaultValues(lineContainer))
         {
            return;
         }
         // For a line that is a first-level FB member, the container is processed only when its
         // ParameterAccess is Input or InOut.
         if (lineContainer is XmlPartLine xmlPartLine && xmlPartLine.IsFirstLevelMemberFB)
         {
            switch (xmlPartLine.ParameterAccess)
            {
               default:
                  return;
               case ParameterAccess.Input:
               case ParameterAccess.InOut:
                  break;
            }
         }
         foreach (IMember item in container)
         {
            ITypeData typeData = item.TypeData;
            bool referencesNamedValueType = typeData.ReferencesNamedValueType;
            TypeClass baseOperandType = typeData.BaseOperandType;
            // The offset is computed only for members that need something written. All other
            // members keep Empty and go straight to the recursion check.
            AbsoluteOffsetInfo empty = AbsoluteOffsetInfo.Empty;
            if (referencesNamedValueType || HasTypeDefault(baseOperandType, allowStruct: false) || TypeDataUtilities.IsAlarm(typeData))
            {
               empty = GetAbsoluteOffset(item);
            }
            if (empty.HasOffset)
            {
               IEndianBinaryWriter writer = GetWriter(empty);
               if (referencesNamedValueType)
               {
                  WriteNamedValueTypeDefaultValues(item, typeData, writer);
               }
               else
               {
                  WriteTypeDefaultValues(item, typeData, writer);
               }
               // Written members are finished here, except BLOCK_FB and BLOCK_DB members, which
               // fall through so that their nested members can be visited too.
               if (baseOperandType != TypeClass.BLOCK_FB && baseOperandType != TypeClass.BLOCK_DB)
               {
                  continue;
               }
            }
            // Descends into non-elementary members: structures, and arrays only when
            // HasTypeDefault accepts their operand type with allowStruct set. Members that had no
            // offset also reach this check.
            if (!TypeDataUtilities.IsElementary(typeData) && (!typeData.IsArray || HasTypeDefault(typeData.OperandType, allowStruct: true)))
            {
               WriteTypeDefaultValues((IMemberContainer)item);
            }
         }
      }

      private static bool HasNoTypeDefaultValues(ILineContainer lineContainer)
      {
         IXmlStructuralPartBase childrenPart = lineContainer.ChildrenPart;
         if (childrenPart == null)
         {
            return false;
         }
         if (childrenPart is XmlBlockPart)
         {
            return false;
         }
         if (childrenPart.OffsetStorage.Has(TypeFlags.VendorSpec))
         {
            return false;
         }
         if (lineContainer is IDeclaration declaration && declaration.StorageManager.ExternalTypeInstanceManager.HasMultiFBs)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Writes the default of td.BaseOperandType once per element, as counted by ElementCount,
      /// starting at the position the caller set. Types not listed here write nothing.
      /// </summary>
      private void WriteTypeDefaultValues(IMember m, ITypeData td, IEndianBinaryWriter buffer)
      {
         uint remainingElements = TypeDataUtilities.ElementCount(td.ArrayDimensions, true);
         while (remainingElements-- > 0)
         {
            switch (td.BaseOperandType)
            {
               case TypeClass.ANY:
                  buffer.WriteDefaultAnyCoding();
                  break;
               case TypeClass.CHAR:
                  buffer.WriteChar8(' ');
                  break;
               case TypeClass.WCHAR:
                  buffer.WriteChar16(' ');
                  break;
               // Only the max-length header byte is written. For a non-limited string whose
               // ElementBitSize is 96 (12 bytes), Pos then advances 11 bytes, so the next element
               // starts 12 bytes later. The last element skips nothing.
               case TypeClass.STRING_BYTEARRAY:
                  buffer.WriteUInt8((byte)td.MaxStringLength);
                  if (remainingElements != 0)
                  {
                     buffer.Pos += td.ElementBitSize / 8 - ((!Utilities.Has(((ITypeDataPrivate)td).TypeFlags, TypeFlags.LimitedString)) ? 1 : 0);
                  }
                  break;
               // Only the 2-byte max-length header is written. Pos then advances by the element
               // size minus those 2 bytes, except after the last element.
               case TypeClass.WSTRING:
                  buffer.WriteUInt16((ushort)td.MaxStringLength);
                  if (remainingElements != 0)
                  {
                     buffer.Pos += (long)td.ElementBitSize / 8L - 2L;
                  }
                  break;
               // DTL and DATE_AND_TIME defaults are written with these fixed field values rather
               // than with zeros.
               case TypeClass.DTL:
                  buffer.WriteDTL(new S7DateLTime
                  {
                     year = 1970,
                     month = 1,
                     day = 1,
                     weekday = 5
                  });
                  break;
               case TypeClass.DATE_AND_TIME:
                  buffer.WriteDateAndTime(new S7DateTime
                  {
                     year = 144,
                     month = 1,
                     day = 1,
                     ms_wd = 2
                  });
                  break;
               case TypeClass.Timer:
                  buffer.WriteUInt16(1);
                  break;
               case TypeClass.POINTER:
                  buffer.WriteByteArray(new byte[]
                  {
                     0, 0, 128, 0, 0, 0
                  });
                  break;
               // Block references are written only for a non-array member; for arrays nothing is
               // written here.
               case TypeClass.BLOCK_FB:
                  if (!td.IsArray)
                  {
                     if (td.LibBlockRef != null && td.Kind != TypeDataKind.FbType)
                     {
                        buffer.WriteUInt32((uint)td.GetCurrentRId());
                     }
                     else
                     {
                        // An FbType maps to the FB code and any other kind to the DB code.
                        // Example: an FB numbered 4 gives (12 << 24) | 4 = 0x0C000004.
                        BlockClass blockOperandType = ((td.Kind != TypeDataKind.FbType) ? BlockClass.DB : BlockClass.FB);
                        uint value = (uint)((MapBlockTypeToEncoding(blockOperandType) << 24) | td.GetCurrentRId().BlockNumber);
                        buffer.WriteUInt32(value);
                     }
                  }
                  break;
               case TypeClass.BLOCK_DB:
                  if (!td.IsArray)
                  {
                     buffer.WriteUInt32((uint)td.GetCurrentRId());
                  }
                  break;
               // A DWORD gets content only when it is an alarm of a type the synchronizer knows;
               // it then holds that member's alarm number.
               case TypeClass.DWORD:
                  if (TypeDataUtilities.IsAlarm(td))
                  {
                     IAlarmSynchronizer alarmSynchronizer = GetAlarmSynchronizer();
                     if (alarmSynchronizer.IsKnownAlarm(td.OperandType))
                     {
                        uint value2 = alarmSynchronizer.GetAlarmNumber(m);
                        buffer.WriteUInt32(value2);
                     }
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Fills every element of a member whose type references a named value type with that type's
      /// default value.
      /// </summary>
      private void WriteNamedValueTypeDefaultValues(IMember member, ITypeData typeData, IEndianBinaryWriter buffer)
      {
         string typeDefaultValue = typeData.TypeDefaultValue;
         if (string.IsNullOrEmpty(typeDefaultValue))
         {
            return;
         }
         // The type's default literal is converted once for this member. An empty default or a
         // failed conversion writes nothing and reports no error.
         LiteralValue initInfo = new LiteralValue(typeDefaultValue, 0u);
         IInitInfo initInfo2 = Declaration.ValueAccess.ConvertValue(member, initInfo, out var message, false);
         if (initInfo2 == null || (message != null && !message.Warning))
         {
            return;
         }
         uint remainingElements = TypeDataUtilities.ElementCount(typeData.ArrayDimensions, true);
         while (remainingElements-- > 0)
         {
            // The same converted value is written for each element, with bit offset 0.
            buffer.WriteValue(initInfo2, typeData.BaseOperandType, typeData.MaxStringLength, 0);
         }
      }

      /// <summary>
      /// True for the types whose defaults WriteTypeDefaultValues writes itself. Struct, Array and
      /// Complex count only when allowStruct is set, which only the recursion check passes.
      /// </summary>
      private static bool HasTypeDefault(TypeClass op, bool allowStruct)
      {
         bool result;
         switch (op)
         {
            default:
               result = false;
               break;
            case TypeClass.CHAR:
            case TypeClass.STRING_BYTEARRAY:
            case TypeClass.POINTER:
            case TypeClass.ANY:
            case TypeClass.DATE_AND_TIME:
            case TypeClass.WSTRING:
            case TypeClass.BLOCK_FB:
            case TypeClass.BLOCK_DB:
            case TypeClass.Timer:
            case TypeClass.WCHAR:
            case TypeClass.DTL:
               result = true;
               break;
            case TypeClass.Struct:
            case TypeClass.Array:
            case TypeClass.Complex:
               result = allowStruct;
               break;
         }
         return result;
      }

      /// <summary>
      /// Recognizes only these exact spellings. For example, "0" is a default for INT but not for
      /// DINT, "0.0" for REAL but not for LREAL, and "16#0" for BYTE, WORD or DWORD. Any other text
      /// returns false.
      /// </summary>
      private static bool IsTypeDefaultValue(string value, TypeClass type)
      {
         bool result;
         switch (value)
         {
            case "FALSE":
            case "false":
               result = type == TypeClass.BOOL;
               break;
            case "0.0":
            case "0.000000e+000":
               result = type == TypeClass.REAL;
               break;
            case "0":
               result = type == TypeClass.INT;
               break;
            case "B#16#0":
            case "B#16#00":
               result = type == TypeClass.BYTE;
               break;
            case "W#16#0":
            case "W#16#0000":
               result = type == TypeClass.WORD;
               break;
            case "DW#16#0":
            case "DW#16#00000000":
               result = type == TypeClass.DWORD;
               break;
            case "' '":
               result = type == TypeClass.CHAR;
               break;
            default:
               result = false;
               break;
            case "''":
               result = type == TypeClass.STRING_BYTEARRAY;
               break;
            case "16#0":
               switch (type)
               {
                  default:
                     result = false;
                     break;
                  case TypeClass.BYTE:
                  case TypeClass.WORD:
                  case TypeClass.DWORD:
                     result = true;
                     break;
               }
               break;
         }
         return result;
      }

      /// <summary>
      /// Delegates to the classic or optimized calculator chosen in the constructor.
      /// </summary>
      private AbsoluteOffsetInfo GetAbsoluteOffset(IMember m)
      {
         return m_OffsetCalculator(m);
      }

      /// <summary>
      /// Fetched from the storage manager on first use and reused afterwards.
      /// </summary>
      private IAlarmSynchronizer GetAlarmSynchronizer()
      {
         return m_AlarmSynchronizer ?? (m_AlarmSynchronizer = Declaration.StorageManager.GetAlarmSynchronizer());
      }

      /// <summary>
      /// Writes each plus alarm's Id, truncated to 16 bits, at the offset of its PLC alarm ID
      /// member. Alarms without such a member, or with one in Temp, are skipped, since GetWriter
      /// has no writer for Temp. Returns true in every case.
      /// </summary>
      private bool WritePlusAlarms()
      {
         IAlarmSynchronizer alarmSynchronizer = GetAlarmSynchronizer();
         IList<IAlarm> plusAlarms = alarmSynchronizer.GetPlusAlarms();
         if (plusAlarms == null || plusAlarms.Count <= 0)
         {
            return true;
         }
         foreach (IAlarm alarm in plusAlarms)
         {
            IMember pLCAlarmIDMember = alarmSynchronizer.GetPLCAlarmIDMember(alarm, false);
            if (pLCAlarmIDMember != null && pLCAlarmIDMember.Remanence != ParameterArea.Temp)
            {
               AbsoluteOffsetInfo absoluteOffset = GetAbsoluteOffset(pLCAlarmIDMember);
               IEndianBinaryWriter writer = GetWriter(absoluteOffset);
               writer.WriteUInt16((ushort)alarm.Id);
            }
         }
         return true;
      }

      /// <summary>
      /// The offset is in bits, so 83 positions the writer at byte 10. Callers that need the
      /// leftover bit pass it on themselves.
      /// </summary>
      private IEndianBinaryWriter GetWriter(AbsoluteOffsetInfo absoluteOffset)
      {
         IEndianBinaryWriter writer = GetWriter(absoluteOffset.Remanence);
         writer.Pos = absoluteOffset.Offset / 8;
         return writer;
      }

      /// <summary>
      /// Only Classic, Retain and Volatile have blobs; any other area throws NotSupportedException.
      /// </summary>
      private IEndianBinaryWriter GetWriter(ParameterArea remanence)
      {
         IEndianBinaryWriter result;
         switch (remanence)
         {
            default:
               throw new NotSupportedException("unsupported remanence: " + remanence);
            case ParameterArea.Classic:
               result = m_ClassicWriter;
               break;
            case ParameterArea.Retain:
               result = m_RetainWriter;
               break;
            case ParameterArea.Volatile:
               result = m_VolatileWriter;
               break;
         }
         return result;
      }

      /// <summary>
      /// Library blocks are coded by their runtime ID. Other blocks put the block-class code in the
      /// top byte and the block number, truncated to 16 bits, in the low bits.
      /// </summary>
      private static uint GenerateTypeCoding(IIECPLObject block)
      {
         if (block == null)
         {
            throw new ArgumentNullException("block");
         }
         if (block.PlcLibraryInfo != null)
         {
            return (uint)RIdCreationHelper.CreateRidFromBlock(block);
         }
         byte b = MapBlockTypeToEncoding(block.Blocktype);
         ushort blockNumber = (ushort)block.Number;
         return (uint)((b << 24) | blockNumber);
      }

      /// <summary>
      /// Gives the one-byte code placed in the top byte of a type coding; block classes without a
      /// code throw.
      /// </summary>
      private static byte MapBlockTypeToEncoding(BlockClass bt)
      {
         byte result = bt switch
         {
            BlockClass.SFB => 1,
            BlockClass.SFC => 2,
            BlockClass.DB => 3,
            BlockClass.STEP7 => 4,
            BlockClass.SFC_2000 => 5,
            BlockClass.FC_2000 => 6,
            BlockClass.FB_2000 => 7,
            BlockClass.FB_H => 8,
            BlockClass.UDT => 10,
            BlockClass.INSTANCE_DB => 11,
            BlockClass.FB => 12,
            _ => throw new ArgumentException("Cannot deal with BlockType=" + bt),
         };
         return result;
      }

      /// <summary>
      /// Packs three parts into the coding. The top byte is 128 ORed with 11 for elementary or
      /// instance-DB element types, or with 10 for UDTs. The low 8 bits of the flags go into bits
      /// 16 to 23. The low 16 bits hold the base operand type for elementary elements, otherwise
      /// the element block's number.
      /// </summary>
      private static uint GenerateArrayDbTypeCoding(IDeclaration arrayDb, out uint origBlockNum)
      {
         origBlockNum = 0u;
         byte b = 128;
         TypeCodeFlags typeCodeFlags = TypeCodeFlags.ArrayDB;
         ITypeData arrayDbType = GetArrayDbType(arrayDb);
         ushort value;
         if (TypeDataUtilities.IsElementary(arrayDbType))
         {
            value = (ushort)arrayDbType.BaseOperandType;
            b |= 11;
         }
         else
         {
            IIECPLObject externalBlockLogic = arrayDbType.GetExternalBlockLogic();
            if (externalBlockLogic.Blocktype == BlockClass.UDT)
            {
               b |= 10;
               if (arrayDbType.IsLibraryType)
               {
                  typeCodeFlags |= TypeCodeFlags.IsUDTFromLibrary;
                  origBlockNum = (uint)externalBlockLogic.PlcLibraryInfo.OriginalPartNumber;
               }
            }
            else
            {
               if (externalBlockLogic.Blocktype != BlockClass.INSTANCE_DB)
               {
                  // Element types other than elementary, UDT or instance DB are rejected.
                  throw new BlockInterfaceException("Invalid ArrayDB Type.");
               }
               b |= 11;
            }
            // Example: a non-library UDT numbered 7 has top byte 128 | 10 = 0x8A, so the code is
            // 0x8A000007 ORed with the flags byte shifted left by 16.
            value = (ushort)externalBlockLogic.Number;
         }
         // Declarations that are not SymbolicAccessOnly are flagged as classic. Otherwise the flag
         // is retain or volatile, depending on IsDbRetained.
         typeCodeFlags = ((!arrayDb.SymbolicAccessOnly) ? (typeCodeFlags | TypeCodeFlags.ClassicDBofType) : (typeCodeFlags | ((!Utilities.IsDbRetained(arrayDb)) ? TypeCodeFlags.VolatileDBofType : TypeCodeFlags.RetainDBofType)));
         return (uint)((b << 24) | (byte)typeCodeFlags << 16) | value;
      }

      /// <summary>
      /// The element type is read from the THIS member of the full structural view; a null THIS
      /// member throws.
      /// </summary>
      private static ITypeData GetArrayDbType(IDeclaration arrayDb)
      {
         IMemberView memberView = arrayDb.CreateStructuralView(ViewElements.All);
         IMember thisMember = memberView.Children["THIS"];
         if (thisMember == null)
         {
            throw new BlockInterfaceException("Invalid ArrayDB: No THIS member found");
         }
         return thisMember.TypeData;
      }
   }
}
