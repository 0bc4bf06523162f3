/*
 * Serializes a declaration's interface lines into the byte stream of a fingerprint sink, and
 * leaves it to derived classes to choose per line what gets written. ProvideData checks that there
 * is a root part and then hands off to the subclass's SignatureDataProvider, which walks the lines
 * with WalkData and a visitor. For each line the visitor returns a LineProcessingData that pairs a
 * writer (WriteLineData, WriteExternalLineData or WriteSectionLineData) with an optional child
 * container to walk later. Fixed GUID-derived marker bytes end every entry and container, so
 * neighbouring fields cannot run together.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints
{
	// Extends the IFingerprintDataSource interface with class specific 
	// do methods that are needed to process the data correctly (e.g. Add flags, replace array-id against array-dim).
	//
	// This implementation reflects the essential nature of interfaces for interface lifecycle, like function call layout & 
	// function call compile time. This means the fingerprint data is used to decide if a spot can be linked or not.
	//
	internal abstract class MemoryLayoutDataSource : DataProviderBase
	{
		/// <summary>
		/// Result of the per-line visitor. A null writer means the line itself writes nothing, and
		/// a null container means WalkData does not descend below the line.
		/// </summary>
		protected struct LineProcessingData
		{
			public LineProcessingData(
				Func<ILine, IFingerprintDataSink, bool> lineProcessor,
				ILineContainer subLinesToProcess)
			{
				LineProcessor = lineProcessor;
				SubLinesToProcess = subLinesToProcess;
			}
			public Func<ILine, IFingerprintDataSink, bool> LineProcessor { get; }
			public ILineContainer SubLinesToProcess { get; }
		}

		/// <summary>
		/// Fixed marker bytes, so that the same interface always yields the same stream. The line
		/// end marker closes a WriteLineData entry, the section entry marker closes a section
		/// header, and the container marker closes each container that is walked.
		/// </summary>
		private static readonly Byte[] s_LineEndTerminator = Guid.Parse("{3B9B8DFD-E491-4522-86D5-C77C5EE185E7}").ToByteArray();
		private static readonly Byte[] s_SectionEntryTerminator = Guid.Parse("{59A8EFF7-4C25-494C-89B9-2CD6A31CFC8A}").ToByteArray();
		private static readonly Byte[] s_LineContainerTerminator = Guid.Parse("{D902801B-6718-4076-8326-25056C0328DF}").ToByteArray();

		/// <summary>
		/// Closes each WriteExternalLineData entry, so that external entries end differently from
		/// plain line entries.
		/// </summary>
		private static readonly Byte[] s_ExternalTypeEndTerminator = Guid.Parse("{220D66D4-D9E2-4813-91FE-04DF3B190947}").ToByteArray();
		/// <summary>
		/// Holds a per-section marker for WriteSectionLineData. Only these six sections have one,
		/// so a lookup for any other section throws KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<DOLExternal.Section, byte[]> s_SectionToDataDictionary = new Dictionary<DOLExternal.Section, byte[]>
		{
			{ DOLExternal.Section.Input,    Guid.Parse("{E4739CDA-876D-49EC-B126-5522D24D72DE}").ToByteArray() },
			{ DOLExternal.Section.Output,   Guid.Parse("{34DFD474-4154-461A-A18E-011259C4E9CF}").ToByteArray() },
			{ DOLExternal.Section.InOut,    Guid.Parse("{316B9547-F520-4155-AE70-1CFD746B0434}").ToByteArray() },
			{ DOLExternal.Section.Static,   Guid.Parse("{8CC19674-29C8-4CA6-8438-7592728035E6}").ToByteArray() },
			{ DOLExternal.Section.Temp,     Guid.Parse("{E1123357-12D1-40D8-B32F-18675E5BA8B4}").ToByteArray() },
			{ DOLExternal.Section.Constant, Guid.Parse("{9A6974ED-8F73-44F7-B44A-16D280F081A8}").ToByteArray() },
		};

		/// <summary>
		/// The structure-signature source gets a MemorySizesDataSource over the same declaration,
		/// and that source's size data is written before the line data.
		/// </summary>
		public static IFingerprintDataSource CreateStructureSignatureProviderInstanceFrom(IDeclaration decl)
		{
			return new MemoryLayoutStructureSignatureDataSource(decl, new MemorySizesDataSource(decl));
		}

		public static IFingerprintDataSource CreateCallSignatureProviderInstanceFrom(IDeclaration decl)
		{
			return new MemoryLayoutCallSignatureDataSource(decl);
		}

		protected MemoryLayoutDataSource(IDeclaration decl)
			: base(decl)
		{
		}

		/// <summary>
		/// Without a root part there are no lines to walk, so the result is invalid and nothing is
		/// written.
		/// </summary>
		protected override FingerprintDataProviderResult ProvideData()
		{
			if (Declaration.RootPart == null)
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.DataProviderInvalid);
			}

			return SignatureDataProvider(Declaration, DataSink);
		}

		protected abstract FingerprintDataProviderResult SignatureDataProvider(IDeclaration decl, IFingerprintDataSink dataSink);

		/// <summary>
		/// Walks breadth-first: every line of a container is written before any nested container.
		/// For example, a root with struct A (members a1, a2) and int B writes A, B, terminator,
		/// then a1, a2, terminator. The first writer that returns false ends the walk with false;
		/// bytes already written stay in the sink, and the interrupted container gets no
		/// terminator.
		/// </summary>
		protected bool WalkData(
			ILineContainer partRoot,
			IFingerprintDataSink dataSink,
			Func<ILine, LineProcessingData> processLineVisitor)
		{
			Queue<ILineContainer> containerQueue = new Queue<ILineContainer>();
			containerQueue.Enqueue(partRoot);

			while (containerQueue.Count > 0)
			{
				ILineContainer container = containerQueue.Dequeue();

				foreach (ILine line in container.Lines)
				{
					LineProcessingData data = processLineVisitor(line);

					if (data.LineProcessor != null && !data.LineProcessor(line, dataSink))
					{
						return false;
					}

					if (data.SubLinesToProcess != null)
					{
						containerQueue.Enqueue(data.SubLinesToProcess);
					}
				}

				dataSink.AddData(s_LineContainerTerminator);
			}
			return true;
		}

		/// <summary>
		/// Default visitor. Missing or invalid type data still gets WriteLineData, which then fails
		/// and stops the walk. External types get WriteExternalLineData and are not descended into.
		/// Structures are written, and their own lines are queued for a later pass.
		/// </summary>
		protected LineProcessingData CommonLineProcessingGenerator(ILine line)
		{
			Func<ILine, IFingerprintDataSink, Boolean> lineProcessor = WriteLineData;

			ILineContainer expandedType = null;

			ITypeDataPrivate typeData = line.TypeData;
			if (typeData == null || !typeData.IsValid)
			{
				return new LineProcessingData(lineProcessor, expandedType);
			}

			if (typeData.IsExternalType)
			{
				lineProcessor = WriteExternalLineData;
			}
			else if (typeData.Kind == TypeDataKind.Structure)
			{
				expandedType = line;
			}

			return new LineProcessingData(lineProcessor, expandedType);
		}

		/// <summary>
		/// Writes only the section's marker followed by the entry terminator; the section's name is
		/// not written.
		/// </summary>
		protected bool WriteSectionLineData(ILine line, IFingerprintDataSink dataSink)
		{
			var byteRepresentation = new List<byte>();
			byteRepresentation.AddRange(s_SectionToDataDictionary[line.Section]);
			byteRepresentation.AddRange(s_SectionEntryTerminator);
			dataSink.AddData(byteRepresentation.ToArray());
			return true;
		}

		/// <summary>
		/// Writes an entry made of the name, then the type name without constants (arrays and
		/// strings only), then the operand type code. Offsets follow for every line except STRUCT
		/// lines in Temp, and the line end marker closes the entry. Invalid type data returns
		/// false, which aborts WalkData.
		/// </summary>
		protected bool WriteLineData(ILine line, IFingerprintDataSink dataSink)
		{
			ITypeDataPrivate typeData = line.TypeData;
			if (typeData == null || !typeData.IsValid)
			{
				return false;
			}

			List<byte> dataToBeAdded = new List<byte>();
			dataToBeAdded.AddAsBytes(line.Name);

			if (typeData.IsArray || typeData.IsAnyString)
			{
				dataToBeAdded.AddAsBytes(typeData.GetTypeNameWithoutConstants(true));
			}

			dataToBeAdded.AddAsBytes((int)typeData.OperandType);

			if (line.Section != DOLExternal.Section.Temp || typeData.OperandType != Types.DOLExternal.TypeSystem.TypeClass.STRUCT)
			{
				AddOffsetData(dataToBeAdded, line);
			}

			dataToBeAdded.AddRange(s_LineEndTerminator);

			dataSink.AddData(dataToBeAdded.ToArray());
			return true;
		}

		/// <summary>
		/// Embeds the referenced type's own structure signature instead of walking its members, so
		/// the referenced type's signature becomes part of these bytes. Arrays append their
		/// dimension text. Static multi-instances append the three area start positions of their
		/// layout in place of the line offsets.
		/// </summary>
		private bool WriteExternalLineData(ILine line, IFingerprintDataSink dataSink)
		{
			var dataToBeAdded = new List<byte>();
			dataToBeAdded.AddAsBytes(line.Name);
			var td = line.TypeData;
			var decl = Declaration;
			// Type data bound to another target than the declaration's is cloned for the
			// declaration's target before its signature is read.
			if (DeclarationAndExternalTypeDataOfTheLineHaveDifferentNonNullTargets(td, decl))
			{
				td = td.CloneForTarget(decl);
			}
			if (!RetrieveStructureSignatureFromExternalType(dataToBeAdded, td)) { return false; }

			if (line.TypeData.IsArray)
			{
				dataToBeAdded.AddAsBytes(Common.BoundaryParser.BuildArrayPart(line.TypeData.ArrayDimensions, true, true, false));
			}
			if (line.Section == Section.Static && line.TypeData.IsMultiInstance)
			{
				IMultiFBLayout multiInstanceLayout = line.GetMultiInstanceLayout();
				// Without a multi-instance layout the start positions are unknown, so the line
				// fails and the walk stops.
				if (multiInstanceLayout == null) { return false; }

				dataToBeAdded.AddAsBytes(multiInstanceLayout.StartOfClassicArea);
				dataToBeAdded.AddAsBytes(multiInstanceLayout.StartOfRetainArea);
				dataToBeAdded.AddAsBytes(multiInstanceLayout.StartOfVolatileArea);
			}
			else
			{
				AddOffsetData(dataToBeAdded, line);
			}

			dataToBeAdded.AddRange(s_ExternalTypeEndTerminator);
			dataSink.AddData(dataToBeAdded.ToArray());
			return true;
		}

		/// <summary>
		/// Remanence is written only for symbolic-access-only declarations; for all others
		/// NotRetain is written whatever the line's setting, so a retain change there leaves the
		/// bytes unchanged. The optimized offset follows, then the standard offset.
		/// </summary>
		private void AddOffsetData(IList<byte> dataToBeAdded, ILine line)
		{
			ParameterArea remanence = line.Declaration.SymbolicAccessOnly ? line.Remanence : ParameterArea.NotRetain;

			dataToBeAdded.AddAsBytes((int)remanence);
			dataToBeAdded.AddAsBytes(line.OptimizedOffset);
			dataToBeAdded.AddAsBytes(line.StandardOffset);
		}

		// Targets are only to be relevant for user library blocks, for any other blocks this is NullTargetPlcOne.
		// In the context of user library blocks a library project in library defs mode is not active and the line hasn't been added to the line editing service buffer.
		// Therefore the client of the line does not know to which target to resolve e.g. the version alias.
		private static bool DeclarationAndExternalTypeDataOfTheLineHaveDifferentNonNullTargets(
			ITypeDataPrivate td,
			IDeclaration decl)
		{
			return td.IsExternalType &&
				!BlockInterfaceContext.IsCreateSysLibActive &&
				decl.Target != null &&
				((ITypeDataTarget)td).Target != null && !ReferenceEquals(decl.Target, ((ITypeDataTarget)td).Target);
		}

		/// <summary>
		/// A null or empty signature returns false, so the line reports invalid and does not write
		/// just its name.
		/// </summary>
		private static bool RetrieveStructureSignatureFromExternalType(List<byte> dataToBeAdded, ITypeDataPrivate typeData)
		{
			ICoreObject externalType = typeData.GetExternalType();
			byte[] multiVarSignature = SignatureUtility.StructureSignatureFrom(externalType);
			if (multiVarSignature == null || multiVarSignature.Length == 0)
			{
				return false;
			}

			dataToBeAdded.AddRange(multiVarSignature);
			return true;
		}
	}
}
