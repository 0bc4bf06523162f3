/*
 * Builds a readable text dump of an ident's properties by walking it with a visitor that appends
 * labelled sections to one shared StringBuilder. Each Visit_ override writes a "=== name ==="
 * header and its own properties, calls the base visitor method, and then calls the Visit_ method
 * of a more general interface. One visit therefore yields sections from the most specific
 * interface down to the general ones. For example, a multi-instance access is written as
 * IMultInstAccess, then the storage, IStorage, IOperand and IIdent sections. IdentToString is the
 * entry point: it creates a fresh visitor, passes it to the ident's Accept and returns the
 * collected text.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
	/// <summary>
	/// Sealed visitor whose only state is the output buffer; an instance keeps accumulating text
	/// for as long as it is used, so one instance per dump keeps outputs apart.
	/// </summary>
	internal sealed class DumpVisitor : IdentVisitorBase
	{
		/// <summary>
		/// Every Visit_ and Dump_ method appends to this buffer and nothing clears it, so visiting
		/// a second ident with the same instance appends after the first dump.
		/// </summary>
		private readonly StringBuilder m_IdentData;

		#region constructors and destructors
		public DumpVisitor()
		{
			// 65536 is only the initial character capacity, not a limit; a longer dump still grows
			// the builder, and the large start avoids early reallocations while the dump grows.
			m_IdentData = new StringBuilder(65536);
		}

		#endregion constructors and destructors


		#region methods

		/// <summary>
		/// Get the internal string representation of the visitor, containing all properties
		/// </summary>
		public override string ToString()
		{
			// Returns everything appended so far without resetting the buffer, so calling it twice
			// gives the same text.
			return m_IdentData.ToString();
		}

		/// <summary>
		/// Property dump-string for the ident.
		/// </summary>
		public static string IdentToString(IIdentPrivate ident)
		{
			// A new visitor per call means the result holds only this ident's sections; every
			// Visit_ method reached through Accept writes to this instance's buffer.
			DumpVisitor dumpVisitor = new DumpVisitor();
			ident.Accept(dumpVisitor);
			return dumpVisitor.ToString();
		}

		#endregion methods

		#region overrides
		/// <summary>
		/// Final section for most chains in this class: the other overrides end here, directly or
		/// through intermediate visits, except the FBT block visit. This method calls neither the
		/// base method nor any other visit. The display and namespace-entity sections are added
		/// only when the ident also implements those interfaces; when it does not, nothing is
		/// written for them.
		/// </summary>
		public override void Visit_Ident(IIdent ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===   IIdent   ===");
			m_IdentData.AppendLine(string.Format("\tIdentState = {0}", ident.IdentState));
			m_IdentData.AppendLine(string.Format("\tIsValid() = {0}", ident.IsValid()));
			m_IdentData.AppendLine(string.Format("\tNumLocations = {0}", ident.NumLocations));
			m_IdentData.AppendLine(string.Format("\tUsed = {0}", ident.Used));
			m_IdentData.AppendLine(string.Format("\tFailSafe = {0}", ident.FailSafe));

			// cast to IIdentDisplay via IIdent
			IIdentDisplay identDisplay = ident as IIdentDisplay;
			// The as-cast yields null for idents without display support, so the section is
			// skipped instead of throwing.
			if (identDisplay != null)
			{
				m_IdentData.AppendLine();
				m_IdentData.AppendLine("===   IIdentDisplay   ===");
				m_IdentData.AppendLine("\tGetDisplay = " + identDisplay.GetDisplay());
				m_IdentData.AppendLine("\tGetFullyQualifiedName = " + identDisplay.GetFullyQualifiedName(true));
				m_IdentData.AppendLine("\tGetLegacyDisplay = " + identDisplay.GetLegacyDisplay());
			}

			// cast to INamespaceEntityIdent via IIdent
			INamespaceEntityIdent namespaceEntityIdent = ident as INamespaceEntityIdent;
			if (namespaceEntityIdent != null)
			{
				m_IdentData.AppendLine();
				m_IdentData.AppendLine("===   INamespaceEntityIdent   ===");
				m_IdentData.AppendLine("\tEntityName = " + namespaceEntityIdent.EntityName);
				m_IdentData.AppendLine("\tNamespace = " + namespaceEntityIdent.Namespace);
			}

		}

		/// <summary>
		/// Does not call the base method; after its own line it continues with the storage visit,
		/// which carries on through IStorage, IOperand and IIdent.
		/// </summary>
		public override void Visit_SimpleAccess(ISimpleAccess ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===   ISimpleAccess   ===");
			// A null display string prints as an empty value rather than as "null".
			m_IdentData.AppendLine("\tAbsDispString = " + (ident.AbsDispString ?? string.Empty));

			Visit_WelratorStorage(ident);
		}

		/// <summary>
		/// The header is written before the cast, and the direct cast throws InvalidCastException
		/// for an implementation that lacks IBlockInterfaceInfoInternal. This visit skips the base
		/// call and all intermediate sections, going straight to the IIdent section.
		/// </summary>
		public override void Visit_BlockInterfaceInfo(IBlockInterfaceInfo ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===   IBlockInterfaceInfoInternal   ===");
			var internalIdent = (IBlockInterfaceInfoInternal)ident;
			m_IdentData.AppendLine(string.Format("\tGetCurrentNumberOfSymbolInformationPathRequested = {0}", internalIdent.GetCurrentNumberOfSymbolInformationPathRequested()));

			Visit_Ident(ident);
		}

		/// <summary>
		/// Instruction dump order: internal flags, then the usage dictionary if present, then the
		/// library element services. The IIdent section is appended at the end of
		/// Dump_LibraryElementServices, not here. Both direct casts require the concrete
		/// Instruction type and throw InvalidCastException for any other implementation.
		/// </summary>
		public override void Visit_Instruction(IInstruction ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===   IInstructionInternal   ===");
			var internalIdent = (IInstructionInternal)ident;
			m_IdentData.AppendLine(string.Format("\tIsSymbolInformationPathRequired = {0}", internalIdent.IsSymbolInformationPathRequired));
			m_IdentData.AppendLine(string.Format("\tIsSymbolInformationRequired = {0}", internalIdent.IsSymbolInformationRequired));

			// cast to ManagedDotnetIdent.DOL.IdentBl.Instruction via IInstruction
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===   Instruction   ===");
			var instruction = (Instruction)ident;
			// A null usage dictionary omits its count line entirely, while an empty one still
			// prints "Count = 0".
			if (instruction.InstructionUsageDictionary != null)
			{
				Dump_InstructionUsageDictionary(instruction);
			}
			Dump_LibraryElementServices(instruction);
		}

		/// <summary>
		/// Dumps the library element services in two blocks. The first holds the template queries
		/// answered by the public services interface; the second holds values that only the
		/// internal interface exposes. It then always appends the IIdent section for the
		/// instruction. Both blocks are skipped when LibraryElementServices is null, but the IIdent
		/// section still follows.
		/// </summary>
		private void Dump_LibraryElementServices(Instruction instruction)
		{
			// The services property is read through the IInstruction interface, not through the
			// Instruction class.
			var ident = (IInstruction)instruction;
			if (ident.LibraryElementServices != null)
			{
				m_IdentData.AppendLine();
				m_IdentData.AppendLine("===   ILibraryElementServices   ===");
				var libraryElementService = ident.LibraryElementServices;
				m_IdentData.AppendLine(string.Format("\tEnEno: {0}", libraryElementService.EnEno));

				// Compiler names come only from the internal interface. When the services object
				// does not implement it, or returns null, an empty array is used and the three
				// template blocks below print nothing.
				var typeOfCompiler = (libraryElementService as ILibraryElementServicesInternal)?.GetPrivateCompiler() ?? new string[] { };
				if (typeOfCompiler.Count > 0)
				{
					// Each template block prints its heading only if at least one template
					// parameter has the matching kind. It then prints one line per pair of
					// compiler name and matching parameter, compiler first: two compiler names and
					// three cardinality parameters give six lines.
					if (instruction.TemplateParameterInfo.Any(a => a.Type == TemplateType.Cardinality))
					{
						m_IdentData.AppendLine("\tGetTemplateCardinality(...):");
						foreach (var stringValue in typeOfCompiler)
						{
							foreach (var cardinalty in instruction.TemplateParameterInfo.Where(a => a.Type == TemplateType.Cardinality))
							{
								m_IdentData.AppendLine(string.Format("\t\ttemplateCardinaltyName = {0}, typeOfCompiler = {1}, GetTemplateCardinality = {2}",
									cardinalty.Name ?? string.Empty, stringValue, libraryElementService.GetTemplateCardinality(cardinalty.Name, stringValue)));
							}
						}
					}
				}

				if (typeOfCompiler != null && typeOfCompiler.Count > 0)
				{
					if (instruction.TemplateParameterInfo.Any(a => a.Type == TemplateType.Types))
					{
						m_IdentData.AppendLine("\tGetTemplateParameterTypes(string, string):");
						foreach (var stringValue in typeOfCompiler)
						{
							foreach (var cardinalty in instruction.TemplateParameterInfo.Where(a => a.Type == TemplateType.Types))
							{
								var stringBuilder = new StringBuilder();
								// Each type name is appended followed by ", ", falling back to
								// TypeClass when a type has no name; two types A and B print as
								// "(A, B, )", and no types print as "()".
								var templateParameterTypes = libraryElementService.GetTemplateParameterTypes(cardinalty.Name, stringValue);
								foreach (var type in templateParameterTypes)
								{
									stringBuilder.Append((type.Name ?? type.TypeClass.ToString()) + ", ");
								}

								m_IdentData.AppendLine(string.Format("\t\ttemplateCardinaltyName = {0}, typeOfCompiler = {1}, GetTemplateParameterTypes = ({2})",
									cardinalty.Name ?? string.Empty, stringValue, stringBuilder));
							}

						}
					}
				}

				if (typeOfCompiler != null && typeOfCompiler.Count > 0)
				{
					if (instruction.TemplateParameterInfo.Any(a => a.Type == TemplateType.Operations))
					{
						m_IdentData.AppendLine("\tGetTemplateOperations(string, string):");
						foreach (var stringValue in typeOfCompiler)
						{
							foreach (var cardinalty in instruction.TemplateParameterInfo.Where(a => a.Type == TemplateType.Operations))
							{
								// Operation names are joined the same way as the types, each
								// followed by ", ", and the builder is passed straight to Format,
								// which writes its ToString.
								var operationNames = libraryElementService.GetTemplateOperations(cardinalty.Name, stringValue);
								var stringBuilder = new StringBuilder();
								foreach (var operation in operationNames)
								{
									stringBuilder.Append(operation + ", ");
								}

								m_IdentData.AppendLine(string.Format("\t\ttemplateCardinaltyName = {0}, typeOfCompiler = {1}, GetTemplateOperations = ({2})",
									cardinalty.Name ?? string.Empty, stringValue, stringBuilder));
							}

						}
					}
				}
			}

			// The second block runs whenever the services object implements the internal
			// interface; the null-conditional makes the test false when services is null, so the
			// block is skipped without throwing.
			if (ident?.LibraryElementServices is ILibraryElementServicesInternal)
			{
				m_IdentData.AppendLine();
				m_IdentData.AppendLine("===   ILibraryElementServicesInternal   ===");
				var libraryElementServiceInternal = (ILibraryElementServicesInternal)ident.LibraryElementServices;
				m_IdentData.AppendLine("\tGetFillWord(): " + libraryElementServiceInternal.GetFillWord());
				m_IdentData.AppendLine("\tGetDlcServiceId(): " + libraryElementServiceInternal.GetDlcServiceId());
				m_IdentData.AppendLine(string.Format("\tEnoIsDeactivateable: {0}", libraryElementServiceInternal.EnoIsDeactivateable));
				// ParentVersionConflictInfo returns its result plus two out strings; null out
				// values print as empty so the line keeps its fixed shape.
				var returnValue = libraryElementServiceInternal.ParentVersionConflictInfo(out var parentName, out var reqVersion);
				m_IdentData.AppendLine(string.Format("\tParentVersionConflictInfo(...): return = {0}, parentName = {1}, reqVersion = {2}",
					returnValue, parentName ?? string.Empty, reqVersion ?? string.Empty));
				m_IdentData.AppendLine("\tDisplayVersion: " + libraryElementServiceInternal.DisplayVersion);

				// GetPrivateCompiler is queried again here, independently of the first block; a
				// null result becomes an empty array, so Count prints 0 and the loops below do
				// nothing.
				var typeOfComilers = libraryElementServiceInternal.GetPrivateCompiler() ?? new string[]
				{
				};
				m_IdentData.AppendLine(string.Format("\tGetPrivateCompiler(): Count = {0}", typeOfComilers.Count));
				if (typeOfComilers.Count > 0)
				{
					foreach (var stringValue in typeOfComilers)
					{
						// A null compiler name prints as an indented empty line, so the number of
						// lines still matches the printed Count.
						m_IdentData.AppendLine("\t\t" + (stringValue ?? string.Empty));
					}
				}

				if (typeOfComilers.Count > 0)
				{
					// IsCardinalitySetInPlcArray uses the same compiler-by-parameter nesting as
					// GetTemplateCardinality above, so the two lists line up pair for pair.
					if (instruction.TemplateParameterInfo.Any(a => a.Type == TemplateType.Cardinality))
					{
						m_IdentData.AppendLine("\tIsCardinalitySetInPlcArray(...):");
						foreach (var stringValue in typeOfComilers)
						{
							foreach (var cardinalty in instruction.TemplateParameterInfo.Where(a => a.Type == TemplateType.Cardinality))
							{
								m_IdentData.AppendLine(string.Format("\t\ttemplateCardinaltyName = {0}, typeOfCompiler = {1}, IsCardinalitySetInPlcArray = {2}",
									cardinalty.Name ?? string.Empty, stringValue, libraryElementServiceInternal.IsCardinalitySetInPlcArray(cardinalty.Name, stringValue)));
							}
						}
					}
				}
			}

			// Closes the instruction dump with the general IIdent section, whether or not any
			// services block was written.
			Visit_Ident(instruction);
		}

		/// <summary>
		/// Writes a count line and then, for each entry, its key (NetId, UId), implementation
		/// details, compiler selector and template values. A null dictionary counts as 0, so only
		/// the count line appears.
		/// </summary>
		private void Dump_InstructionUsageDictionary(Instruction instruction)
		{
			var instructionUsageDictionary = instruction.InstructionUsageDictionary;
			var dictionaryEntryCount = instructionUsageDictionary?.Count ?? 0;
			m_IdentData.AppendLine(string.Format("\tTemplateValueDictionary content: Count = {0}", dictionaryEntryCount));

			if (dictionaryEntryCount > 0)
			{
				foreach (var instructionUsageEntry in instructionUsageDictionary)
				{
					m_IdentData.AppendLine(string.Format("\t\tEntry: NetId = {0}, UId = {1}",
						instructionUsageEntry.Key.NetId, instructionUsageEntry.Key.UId));

					var instructionImplementationDetails = instructionUsageEntry.Value.InstructionImplementationDetails;
					// Details can be null per entry; the line then reads "Details: null" and the
					// detail properties are not touched.
					if (instructionImplementationDetails == null)
					{
						m_IdentData.AppendLine("\t\t\tDetails: null");
					}
					else
					{
						m_IdentData.AppendLine(string.Format("\t\t\tDetails: {0} = {1}, {2} = {3}, {4} = {5}",
							nameof(instructionImplementationDetails.Implementation), instructionImplementationDetails.Implementation,
							nameof(instructionImplementationDetails.BlockNumber), instructionImplementationDetails.BlockNumber,
							nameof(instructionImplementationDetails.OriginalPartName), instructionImplementationDetails.OriginalPartName));
					}
					
					// In case of none programming language specific FB instances this property may be empty
					var privateCompilerSelector = instructionUsageEntry.Value.PrivateCompilerSelector;
					// The replacement changes only this local variable, so the entry's stored
					// selector stays blank; the default appears only in the printed text.
					if (string.IsNullOrWhiteSpace(privateCompilerSelector))
					{
						privateCompilerSelector = "Siemens.Welrator.IECPL";
					}
					m_IdentData.AppendLine("\t\t\tPrivateCompilerSelector = " + privateCompilerSelector);

					var templateValues = instructionUsageEntry.Value.TemplateValues;
					// Null template values count as zero, giving "Count = 0" and no value lines.
					var templateValuesCount = templateValues?.Count ?? 0;

					m_IdentData.AppendLine(string.Format("\t\t\tTemplateValues: Count = {0}", templateValuesCount));
					if (templateValuesCount > 0)
					{
						foreach (var entry in templateValues)
						{
							m_IdentData.AppendLine(string.Format("\t\t\t\t{0} = {1}, {2} = {3}, {4} = {5}",
								nameof(entry.Name), entry.Name, nameof(entry.Type), entry.Type, nameof(entry.Value), entry.Value));
						}
					}
				}
			}
		}

		/// <summary>
		/// Calls neither the base method nor any more general visit, so an FBT block dump holds
		/// only this section. The IdentManager is cast directly to IBaseIdentManagerPrivate to
		/// reach its library service, and this throws InvalidCastException if the manager does not
		/// implement that interface.
		/// </summary>
		public override void Visit_FBTBlock(IFBTBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  FBTBlock  ===");
			if (ident != null)
			{
				var version = ((IBaseIdentManagerPrivate)ident.IdentManager).LibService.GetDisplayVersion(ident.VersionGUID);
				// The version line is left out entirely when the lookup gives null, an empty
				// string or whitespace.
				if (!string.IsNullOrWhiteSpace(version))
				{
					m_IdentData.AppendLine("\tElement version: " + version);
				}
				m_IdentData.AppendLine("\tGetMemberDataView(): " + (ident.GetMemberDataView()?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetBlock(): " + (ident.GetBlock()?.ToString() ?? string.Empty));
			}
		}

		/// <summary>
		/// This storage section is shared by simple, interface, global, indirect DB and block
		/// accesses. After its properties it calls the base method and then chains to IStorage,
		/// which continues to IOperand and IIdent.
		/// </summary>
		public override void Visit_WelratorStorage(ISimaticStorage ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IWelratorStorage  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tComponentName: " + (ident.ComponentName.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tTopType: " + (ident.TopType.ToString() ?? string.Empty));
				// Unlike the neighbouring lines, a missing member prints the literal "null", so an
				// absent member can be told apart from an empty one.
				m_IdentData.AppendLine("\tGetMember: " + (ident.GetMember()?.ToString() ?? "null"));
				m_IdentData.AppendLine("\tIsSymbolicOnly: " + (ident.IsSymbolicOnly.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tIsReadOnly: " + (ident.IsReadOnly.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tIsStringChar: " + (ident.IsStringChar.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tIsByteBool: " + (ident.IsByteBool.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tAccessModifier: " + (ident.AccessModifier.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tAccessibility: " + (ident.Accessibility.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tDefinitionComment: " + (ident.DefinitionComment?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tHasIndex: " + (ident.HasIndex.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tParentOperandType: " + (ident.ParentOperandType.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tSection: " + (ident.Section.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tContainsDereference: " + (ident.ContainsDereference().ToString() ?? string.Empty));
			}
			// The extended offsets are written only for storages that implement the extended
			// interface. They still appear under the IWelratorStorage header.
			if (ident is ISimaticStorageExtended)
			{
				var welratorStorageExtended = (ISimaticStorageExtended)ident;
				m_IdentData.AppendLine("\tAbsOffset: " + (welratorStorageExtended.AbsOffset.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tAccessedArea: " + (welratorStorageExtended.AccessedArea.ToString() ?? string.Empty));
			}
			base.Visit_WelratorStorage(ident);
			Visit_Storage(ident);
		}

		/// <summary>
		/// Writes no section of its own; an interface access shows up in the dump only through the
		/// storage section and the sections that follow it.
		/// </summary>
		public override void Visit_InterfaceAccess(IInterfaceAccess ident)
		{
			base.Visit_InterfaceAccess(ident);
			Visit_WelratorStorage(ident);
		}

		/// <summary>
		/// The null check guards only the property read; the header and the chained IOperand
		/// section are still written for a null argument.
		/// </summary>
		public override void Visit_Storage(IStorage ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IStorage  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tParentSpecificStatement: " + (ident.ParentSpecificStatement.ToString() ?? string.Empty));
			}
			base.Visit_Storage(ident);
			Visit_Operand(ident);
		}

		public override void Visit_Operand(IOperand ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IOperand  ===");
			if (ident != null)
			{
				// Type is written as its ToString plus its Name and TypeClass; when Type is null,
				// all three print empty because Format renders null arguments as empty text.
				m_IdentData.AppendLine(string.Format("\t{0}: {1},{2}={3},{4}={5}", nameof(ident.Type), ident.Type?.ToString() ?? string.Empty,
					nameof(ident.Type.Name), ident.Type?.Name,
					nameof(ident.Type.TypeClass), ident.Type?.TypeClass));
				m_IdentData.AppendLine("\tBitSize: " + (ident.BitSize.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tWidth: " + (ident.Width.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tDataTypeReference: " + (ident.DataTypeReference?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tAbsDispString: " + (ident.AbsDispString?.ToString() ?? string.Empty));
			}
			base.Visit_Operand(ident);
			Visit_Ident(ident);
		}

		/// <summary>
		/// Like the interface access visit, a global access adds no header of its own and is dumped
		/// through the storage chain.
		/// </summary>
		public override void Visit_GlobalAccess(IGlobalAccess ident)
		{
			base.Visit_GlobalAccess(ident);
			Visit_WelratorStorage(ident);
		}

		/// <summary>
		/// A structured tag access is written as this section, then ISimpleAccess, then the
		/// storage, IStorage, IOperand and IIdent sections.
		/// </summary>
		public override void Visit_StructuredTagAccess(IStructuredTagAccess ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IStructuredTagAccess  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tTypeIdentRefID: " + (ident.TypeIdentRefID.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetDataTypeBlock: " + (ident.GetDataTypeBlock()?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetDataType: " + (ident.GetDataType()?.ToString() ?? string.Empty));
			}
			base.Visit_StructuredTagAccess(ident);
			Visit_SimpleAccess(ident);
		}

		/// <summary>
		/// Chains to the interface access visit, which adds nothing itself and passes on to
		/// storage, giving IMultInstAccess, storage, IStorage, IOperand and IIdent in that order.
		/// </summary>
		public override void Visit_MultInstAccess(IMultInstAccess ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IMultInstAccess  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tMfbUDTRefId: " + (ident.MfbUDTRefId.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tClassicAbsOffset: " + (ident.ClassicAbsOffset.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tRetainAbsOffset: " + (ident.RetainAbsOffset.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tVolatileAbsOffset: " + (ident.VolatileAbsOffset.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tClassicBitSize: " + (ident.ClassicBitSize.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tRetainBitSize: " + (ident.RetainBitSize.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tVolatileBitSize: " + (ident.VolatileBitSize.ToString() ?? string.Empty));
			}
			base.Visit_MultInstAccess(ident);
			Visit_InterfaceAccess(ident);
		}

		/// <summary>
		/// The chain runs AufDB, IDBBlock, ITypeOperand, IOperand, IIdent, so DB-specific flags
		/// appear before the generic block numbers and GUIDs.
		/// </summary>
		public override void Visit_AufDBBlock(IAufDBBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IAufDBBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tIsOnlyUsedByAddressIdents: " + (ident.IsOnlyUsedByAddressIdents().ToString() ?? string.Empty));
			}
			base.Visit_AufDBBlock(ident);
			Visit_DBBlock(ident);
		}

		/// <summary>
		/// Shared DB section for both AufDB and dependent DB blocks, followed by the type operand
		/// chain.
		/// </summary>
		public override void Visit_DBBlock(IDBBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IDBBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tInterfaceModified: " + (ident.InterfaceModified.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tIsInstance: " + (ident.IsInstance.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetReferencedType: " + (ident.GetReferencedType()?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tReadOnly: " + (ident.ReadOnly.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tUnlinked: " + (ident.Unlinked.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tTypeOfDB: " + (ident.TypeOfDB.ToString() ?? string.Empty));
			}
			base.Visit_DBBlock(ident);
			Visit_TypeOperand(ident);
		}

		/// <summary>
		/// Type operand section shared by DB, data type and code blocks. The tracking GUID and
		/// namespace flag are added only when the ident also implements ITypeOperandPrivate.
		/// </summary>
		public override void Visit_TypeOperand(ITypeOperand ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ITypeOperand  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tNumber: " + (ident.Number.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tStructureModified: " + (ident.StructureModified.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tBlockType: " + (ident.BlockType.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetMemberDataView: " + (ident.GetMemberDataView()?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetBlock: " + (ident.GetBlock()?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tTypeGUID: " + (ident.TypeGUID.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tVersionGUID: " + (ident.VersionGUID.ToString() ?? string.Empty));
				// cast to ITypeOperandPrivate via ITypeOperand
				ITypeOperandPrivate inheritedTypeOperand = ident as ITypeOperandPrivate;
				if (inheritedTypeOperand != null)
				{
					m_IdentData.AppendLine("\tTrackingGuid: " + (inheritedTypeOperand.TrackingGuid.ToString() ?? string.Empty));
					m_IdentData.AppendLine("\tHasNamespace: " + (inheritedTypeOperand.HasNamespace.ToString() ?? string.Empty));
				}
			}
			base.Visit_TypeOperand(ident);
			Visit_Operand(ident);
		}

		/// <summary>
		/// TypeRId is printed raw, followed in parentheses by the operand type that RId2 derives
		/// from it. The named value type appears as a fully qualified name built from its name and
		/// namespace, or as "null" when absent. The direct cast to INamedValueTypeIdentInternal
		/// throws InvalidCastException for other implementations.
		/// </summary>
		public override void Visit_NamedValueTypeIdent(INamedValueTypeIdent ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  INamedValueTypeIdent  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine(string.Format("\t{0}: {1} ({2})", "TypeRId", ident.TypeRId, new RId2(ident.TypeRId).OperandType));
				var namedValueType = ident.GetNamedValueType();
				var namedValueTypeName = namedValueType == null
					? "null"
					: Platform.DOLInternal.Namespaces.NamespaceUtilities.GetFullyQualifiedName(namedValueType.Name, namedValueType.Namespace);
				m_IdentData.AppendLine("\tGetNamedValueType: " + namedValueTypeName);
				m_IdentData.AppendLine("\tDefaultValue: " + (ident.DefaultValue?.ToString() ?? string.Empty));

				INamedValueTypeIdentInternal namedValueTypeIdentInternal = (INamedValueTypeIdentInternal)ident;
				m_IdentData.AppendLine("\tAccessQualifier: " + (namedValueTypeIdentInternal.AccessQualifier.ToString() ?? string.Empty));
			}
			base.Visit_NamedValueTypeIdent(ident);
			Visit_Operand(ident);
		}

		public override void Visit_FBBlock(IFBBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IFBBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tInterfaceModified: " + (ident.InterfaceModified.ToString() ?? string.Empty));
			}
			base.Visit_FBBlock(ident);
			Visit_CodeBlockOperand(ident);
		}

		public override void Visit_FCBlock(IFCBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IFCBlock  ===");
			base.Visit_FCBlock(ident);
			Visit_CodeBlockOperand(ident);
		}

		public override void Visit_OBBlock(IOBBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IOBBlock  ===");
			base.Visit_OBBlock(ident);
			Visit_CodeBlockOperand(ident);
		}

		/// <summary>
		/// Sits between the concrete block visits (FB, FC, OB, CB, MTH) and the type operand
		/// section, so each block dump lists its own header, this section, then ITypeOperand,
		/// IOperand and IIdent.
		/// </summary>
		public override void Visit_CodeBlockOperand(ICodeBlockOperand ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ICodeBlockOperand  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tParameterModified: " + (ident.ParameterModified.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tSymbolInformationRequested: " + (ident.SymbolInformationRequested.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tSymbolInformationPathRequested: " + (ident.SymbolInformationPathRequested.ToString() ?? string.Empty));
			}
			base.Visit_CodeBlockOperand(ident);
			Visit_TypeOperand(ident);
		}

		/// <summary>
		/// A dependent DB block adds only its header and then reuses the DB block chain.
		/// </summary>
		public override void Visit_DepDBBlock(IDepDBBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IDepDBBlock  ===");
			base.Visit_DepDBBlock(ident);
			Visit_DBBlock(ident);
		}

		public override void Visit_DataTypeBlock(IDataTypeBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IDataTypeBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tInterfaceModified: " + (ident.InterfaceModified.ToString() ?? string.Empty));
			}
			base.Visit_DataTypeBlock(ident);
			Visit_TypeOperand(ident);
		}

		/// <summary>
		/// A literal constant adds only its header and then reuses the constant section.
		/// </summary>
		public override void Visit_LiteralConstant(ILiteralConstant ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ILiteralConstant  ===");
			base.Visit_LiteralConstant(ident);
			Visit_Constant(ident);
		}

		/// <summary>
		/// Common target for literal, local and global constants, addresses, alarms and named
		/// values. The internal section with StringValue is added only for IConstantInternal
		/// implementations, with its own header, before the chained IOperand section.
		/// </summary>
		public override void Visit_Constant(IConstant ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IConstant  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tConstantFormat: " + (ident.ConstantFormat.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tConstantValue: " + (ident.ConstantValue?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tIsSymbolic: " + (ident.IsSymbolic.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tFormatFlags: " + (ident.FormatFlags.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tTagRef: " + (ident.TagRef?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetComment: " + (ident.GetComment()?.ToString() ?? string.Empty));
			}
			if (ident is IConstantInternal)
			{
				m_IdentData.AppendLine();
				m_IdentData.AppendLine("===  IConstantInternal  ===");
				var identInternal = (IConstantInternal)ident;
				m_IdentData.AppendLine("\tStringValue: " + (identInternal.StringValue?.ToString() ?? string.Empty));
			}
			base.Visit_Constant(ident);
			Visit_Operand(ident);
		}

		/// <summary>
		/// Addresses chain into the constant section, so an address dump also shows the constant
		/// format and value before the operand data.
		/// </summary>
		public override void Visit_Address(IAddress ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IAddress  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tWelratorStorageRefID: " + (ident.WelratorStorageRefID.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetWelratorStorage: " + (ident.GetSimaticStorage()?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetScopeOfPointerDestination: " + (ident.GetScopeOfPointerDestination().ToString() ?? string.Empty));
			}
			base.Visit_Address(ident);
			Visit_Constant(ident);
		}

		/// <summary>
		/// Alarms also chain into the constant section after their parameter name and instance
		/// reference.
		/// </summary>
		public override void Visit_Alarm(IAlarm ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IAlarm  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tBlockParameterInfoName: " + (ident.BlockParameterInfoName?.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tInstanceRefID: " + (ident.InstanceRefID.ToString() ?? string.Empty));
			}
			base.Visit_Alarm(ident);
			Visit_Constant(ident);
		}

		/// <summary>
		/// Labels skip the operand level and chain straight to the IIdent section.
		/// </summary>
		public override void Visit_Label(ILabel ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ILabel  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tLabelId: " + (ident.LabelId.ToString() ?? string.Empty));
			}
			base.Visit_Label(ident);
			Visit_Ident(ident);
		}

		public override void Visit_LocalConstant(ILocalConstant ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ILocalConstant  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tGetMember: " + (ident.GetMember()?.ToString() ?? string.Empty));
			}
			base.Visit_LocalConstant(ident);
			Visit_Constant(ident);
		}

		public override void Visit_GlobalConstant(IGlobalConstant ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IGlobalConstant  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tGetTagConstant: " + (ident.GetTagConstant()?.ToString() ?? string.Empty));
			}
			base.Visit_GlobalConstant(ident);
			Visit_Constant(ident);
		}

		public override void Visit_NamedValueIdent(INamedValueIdent ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  INamedValueIdent  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tNamedValueTypeName: " + (ident.NamedValueTypeName ?? string.Empty));
				m_IdentData.AppendLine(string.Format("\t{0}: {1}", "NamedValueTypeRefId", ident.NamedValueTypeRefId));
				// When GetNamedValue returns null, both name and value print empty, so the line
				// still reads "Name - , Value - ".
				var namedValue = ident.GetNamedValue();
				string namedValueName;
				string namedValueValue;
				if (namedValue != null)
				{
					namedValueName = namedValue.Name;
					namedValueValue = namedValue.Value.ToString();
				}
				else
				{
					namedValueName = string.Empty;
					namedValueValue = string.Empty;
				}
				m_IdentData.AppendLine("\tGetNamedValue: Name - " + namedValueName + ", Value - " + namedValueValue);
			}
			base.Visit_NamedValueIdent(ident);
			Visit_Constant(ident);
		}

		/// <summary>
		/// An indirect DB access is followed by the full storage chain.
		/// </summary>
		public override void Visit_IndirectDbAccess(IIndirectDBAccess ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IIndirectDBAccess  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tGetInterfaceAccessIdent: " + (ident.GetInterfaceAccessIdent()?.ToString() ?? string.Empty));
			}
			base.Visit_IndirectDbAccess(ident);
			Visit_WelratorStorage(ident);
		}

		public override void Visit_ReferenceOperand(IReferenceOperand ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IReferenceOperand  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tReferenceOperandRefId: " + (ident.ReferenceOperandRefId.ToString() ?? string.Empty));
			}
			base.Visit_ReferenceOperand(ident);
			Visit_Operand(ident);
		}

		/// <summary>
		/// Block access chains into storage; the data type access visit below chains here first, so
		/// its dump shows IDataTypeAccess, IBlockAccess and then the storage sections.
		/// </summary>
		public override void Visit_BlockAccess(IBlockAccess ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IBlockAccess  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tBlockIdentRefID: " + (ident.BlockIdentRefID.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tGetBlock: " + (ident.GetBlock()?.ToString() ?? string.Empty));
			}
			base.Visit_BlockAccess(ident);
			Visit_WelratorStorage(ident);
		}

		public override void Visit_DataTypeAccess(IDataTypeAccess ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IDataTypeAccess  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tGetDataTypeBlock: " + (ident.GetDataTypeBlock()?.ToString() ?? string.Empty));
			}
			base.Visit_DataTypeAccess(ident);
			Visit_BlockAccess(ident);
		}

		/// <summary>
		/// Direct types, this-blocks and expressions all chain straight to the IOperand section.
		/// </summary>
		public override void Visit_DirectType(IDirectType ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IDirectType  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tTypeRId: " + (ident.TypeRId.ToString() ?? string.Empty));
			}
			base.Visit_DirectType(ident);
			Visit_Operand(ident);
		}

		public override void Visit_ThisBlock(IThisBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IThisBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tGetBlock: " + (ident.GetBlock()?.ToString() ?? string.Empty));
			}
			base.Visit_ThisBlock(ident);
			Visit_Operand(ident);
		}

		public override void Visit_CBBlock(ICBBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ICBBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tInterfaceModified: " + (ident.InterfaceModified.ToString() ?? string.Empty));
			}
			base.Visit_CBBlock(ident);
			Visit_CodeBlockOperand(ident);
		}

		/// <summary>
		/// Trigger global bytes skip the operand level and chain directly to the IIdent section.
		/// </summary>
		public override void Visit_TriggerGlobalBytes(ITriggerGlobalBytes ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  ITriggerGlobalBytes  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tTisJobNo: " + (ident.TisJobNo.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tOffset: " + (ident.Offset.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tBitSize: " + (ident.BitSize.ToString() ?? string.Empty));
			}
			base.Visit_TriggerGlobalBytes(ident);
			Visit_Ident(ident);
		}

		public override void Visit_Expression(IExpression ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IExpression  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tBRIVOBEX_UID: " + (ident.BRIVOBEX_UID.ToString() ?? string.Empty));
				m_IdentData.AppendLine("\tConstantValue: " + (ident.ConstantValue?.ToString() ?? string.Empty));
			}
			base.Visit_Expression(ident);
			Visit_Operand(ident);
		}

		/// <summary>
		/// A method block adds its parent class block number and then follows the code block
		/// operand chain.
		/// </summary>
		public override void Visit_MTHBlock(IMTHBlock ident)
		{
			m_IdentData.AppendLine();
			m_IdentData.AppendLine("===  IMTHBlock  ===");
			if (ident != null)
			{
				m_IdentData.AppendLine("\tGetParentClassBlockNumber: " + (ident.GetParentClassBlockNumber().ToString() ?? string.Empty));
			}
			base.Visit_MTHBlock(ident);
			Visit_CodeBlockOperand(ident);
		}
		#endregion overrides
	}
}
