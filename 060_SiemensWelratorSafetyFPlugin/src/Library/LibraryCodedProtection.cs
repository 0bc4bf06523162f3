/*
 * Runs the coded-protection pass for a library block and manages the local constants that hold
 * B-signature and tracer values. Protect builds one stack data object and the top-level code
 * element, then walks the element tree depth-first: pre-tasks run on a node before its children,
 * and main tasks run after them. The constant methods map each relevant constant name to an
 * identifier mapping and visit it with a verifier, resetter or assigner visitor. Verification also
 * reports persisted signatures that have no matching user constant and attaches a delete action to
 * each report. The signature repository updater is created on first request and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Tfs.Utility;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ModeReader.BlockReader.CodeBlock;
using Siemens.Welrator.Safety.Compiler.Plus.DataStructures;
using Siemens.Welrator.Safety.FPlugin.Library.Adapter.DesignFmf;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Executer;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Validation.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.FPlugin.Library.VirtualTracer;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.FPlugin.Library
{
	/// <summary>
	/// CodedProtection class for the LIB/DRV feature set. Responsible for calling specific methods/tasks to finish the CoPro.
	/// </summary>
	internal class LibraryCodedProtection : ILibraryCodedProtection    
	{
		/// <summary>
		/// Stays null until the first call to GetSignatureRepositoryUpdate, which creates it once
		/// for the life of this instance.
		/// </summary>
		private IDriverBlocksBSignatureRepositoryUpdate m_SignatureRepositoryUpdate;

		private readonly IFailsafeCodedProtectionFactory m_CodedProtectionFactory;
		/// <summary>
		/// Comment text, compared after leading '#' characters are trimmed, that marks a constant
		/// as used even when no ident in the code refers to it.
		/// </summary>
		private const string OnlyForCompiler = "OnlyForCompiler";

		private readonly LibraryCreationMode m_LibraryCreationMode;
		private readonly IFailsafeBSignatureFactory m_FailsafeBSignatureFactory;
		private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFactory;

		/// <summary>
		/// If-element types that make a constant count as a tracer value for ResetTracerValues;
		/// constants whose names map to any other type, such as Comment, are never reset there.
		/// </summary>
		private readonly List<IfElementType> m_ValidTracerValues = new List<IfElementType>               
		{
			IfElementType.StartTracer, 
			IfElementType.FirstThenTracer, 
			IfElementType.FirstElseTracer, 
			IfElementType.ActualThenTracer, 
			IfElementType.ActualElseTracer,
			IfElementType.EndTracerThen, 
			IfElementType.EndTracerElse,
			IfElementType.IfContentTracer
		};

		/// <summary>
		/// Every reference dependency is checked before any is stored, so a null argument throws
		/// without leaving a partly set instance; libraryCreationMode is an enum and needs no
		/// check.
		/// </summary>
		public LibraryCodedProtection(ICodeGenerator codeGenerator, ICodedProtectionStrategyFactory codedProtectionStrategyFactory, IFailsafeBSignatureFactory failsafeBSignatureFactory, ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory, ILibraryCodedProtectionFactory libraryCodedProtectionFactory, 
									IFailsafeCodedProtectionFactory codedProtectionFactory, ISupplementCachingFailsafeObjectFactory supplementCachingFactory, LibraryCreationMode libraryCreationMode)
		{
			if (codeGenerator == null)
			{
				throw new ArgumentNullException("codeGenerator");
			}

			if (codedProtectionStrategyFactory == null)
			{
				throw new ArgumentNullException("codedProtectionStrategyFactory");
			}

			if (libraryIdentifierMappingFactory == null)
			{
				throw new ArgumentNullException("libraryIdentifierMappingFactory");
			}

			if (libraryCodedProtectionFactory == null)
			{
				throw new ArgumentNullException("libraryCodedProtectionFactory");
			}

			if (codedProtectionFactory == null)
			{
				throw new ArgumentNullException("codedProtectionFactory");
			}

            if (supplementCachingFactory == null)
            {
                throw new ArgumentNullException("supplementCachingFactory");
            }
			
			if (failsafeBSignatureFactory == null)
			{
				throw new ArgumentNullException("failsafeBSignatureFactory");
			}

			CodeGenerator = codeGenerator;
			CodedProtectionStrategyFactory = codedProtectionStrategyFactory;
			LibraryIdentifierMappingFactory = libraryIdentifierMappingFactory;
			LibraryCodedProtectionFactory = libraryCodedProtectionFactory;
			m_CodedProtectionFactory = codedProtectionFactory;
			m_SupplementCachingFactory = supplementCachingFactory;
			m_LibraryCreationMode = libraryCreationMode;
			m_FailsafeBSignatureFactory = failsafeBSignatureFactory;
		}

		private ICodeGenerator CodeGenerator { get; }
		private ICodedProtectionStrategyFactory CodedProtectionStrategyFactory { get; }
		private ILibraryIdentifierMappingFactory LibraryIdentifierMappingFactory { get; }
		private ILibraryCodedProtectionFactory LibraryCodedProtectionFactory { get; }

		/// <summary>
		/// Each read asks the factory for a new conventions object, so loops that use this property
		/// call the factory once per line or constant.
		/// </summary>
		private ILibraryIdentifierMappingNameConventions LibraryIdentifierMappingNameConventions
		{
			get { return m_FailsafeBSignatureFactory.CreateLibraryIdentifierMappingNameConventions(); }
		}

		/// <summary>
		/// Performs a CoPro on the given user program.
		/// </summary>
		/// <param name="codeBlock">FOM Code block.</param>
		public void Protect(IFCodeBlock codeBlock)
		{
			// One stack data object is shared by the whole traversal, so strategies on later nodes
			// see state left by earlier ones.
			var stackData = LibraryCodedProtectionFactory.CreateStackData(codeBlock);
			var failsafeCodeElement = CodeGenerator.GetTopLevelCodeElement(codeBlock);

			var strategyExecuter = CodedProtectionStrategyFactory.CreateStrategyExecuter();
			Traverse(strategyExecuter, failsafeCodeElement, stackData);
		}

		/// <summary>
		/// Resets local constants, which are used for BSignature, to zero in the given block.
		/// </summary>
		/// <param name="block">User block, which contains the local constants.</param>
		public void ResetBSignatureValuesInUserConstants(IOfflineBlockBase block)
		{
			ResetBSignatureValues(block);
		}

		/// <summary>
		/// Assigns BSignature values to the used constants of the given block.
		/// </summary>
		/// <param name="block">User block, which contains the local constants.</param>
		/// <param name="violationResolver">Violation resolver for logging.</param>
		public void AssignBSignatureValuesToUserConstants(IOfflineBlockBase block, IBSignatureViolationResolver violationResolver)
		{
			AssignBSignatureValues(block, violationResolver);
		}

		/// <summary>
		/// Assigns BSignature value to the used constant of the given block.
		/// </summary>
		/// <param name="block">User block, which contains local constant.</param>
		/// <param name="dataMember">User constant.</param>
		/// <param name="violationResolver">Violation resolver for logging.</param>
		public void AssignBSignatureValueToUserConstant(IOfflineBlockBase block, IFDataMember dataMember, IBSignatureViolationResolver violationResolver)
		{
			AssignBSignatureValue(block, dataMember, violationResolver);
		}

		/// <summary>
		/// Resets the tracer values of the virtual tracers to the value 0.
		/// </summary>
		/// <param name="block">User block, which contains the tracer values.</param>
		public void ResetTracerValues(IOfflineBlockBase block)
		{
			// Only constants that an ident refers to and whose names map to a tracer element type
			// are reset; unlike GetAllUsedLocalConstants, an OnlyForCompiler comment does not
			// count.
			foreach (var tracerValue in GetAllTracerValues(block))
			{
				tracerValue.SetValue(0);
			}
		}

		/// <summary>
		/// Verifies the user program for consistent usage of program signatures, which and how might  be modified.
		/// </summary>
		public IBSignatureViolationResolver VerifyBSignatures(IEngineeringBlock block, ILibraryPrepareTasks libraryPrepareTasks)
		{
			// The resolver only collects violations; nothing is changed here, and each violation
			// carries its own corrective action.
			IBSignatureViolationResolver violationResolver = new BSignatureViolationResolver(libraryPrepareTasks, m_FailsafeBSignatureFactory, block);
			// A set collapses duplicate names and makes the name lookup in
			// ReportMissingUserConstants constant time.
			var constantNames = new HashSet<string>(
				block.BlockInterface.Constants.AllMembers
					 .Select(t => t.Name));

			// The repository is updated and validated before any mapping is visited, so the
			// verifier works against current persisted signatures.
			libraryPrepareTasks.UpdateRepositoryAndValidate();
			IIdentifierMappingVisitor<bool, IBSignatureViolationResolver> verifier = new BSignatureValueToLocalConstantsVerifier(this);
			// Every interface constant is checked here, used in the code or not; only mappings
			// flagged as B-signature mappings are visited.
			foreach (var mapping in constantNames.Select(t => LibraryIdentifierMappingFactory.CreateMapping(block, t)).Where(t => t.IsBSignatureMapping))
			{
				mapping.Visit(verifier, violationResolver);
			}
            
            // Runs after the verifier so both kinds of violation end up in the same resolver that
            // is returned.
            ReportMissingUserConstants(block, constantNames, violationResolver);

			return violationResolver;
		}

		private void ReportMissingUserConstants(IEngineeringBlock block, HashSet<string> constantNames, IBSignatureViolationResolver violationResolver)
		{
			var signatureDescriptorDeterminer = m_SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block);
		
			// Signatures without a local constant name, and IfContentTracer signatures, are
			// skipped; the IfContentTracer ones are matched against if-comment names in
			// DeleteIfStructureBSignatureContainer instead. ToList fixes the signature set before
			// the loop.
			foreach (var signature in signatureDescriptorDeterminer.AllSignatures
											.Where(t => t.LocalConstantDefinition.HasLocalConstantName && t.SignatureType != FailsafeBSignatureType.IfContentTracer)
											.ToList())
			{
				if(!constantNames.Contains(signature.LocalConstantDefinition.LocalConstantName))
				{
					string violationMessage = "No user constant exists for bsignature " +
											  signature.LocalConstantDefinition.LocalConstantName + ".";
					// The deletion is deferred: the signature stays until the resolver runs this
					// action. Each foreach iteration has its own loop variable, so each action
					// deletes its own signature.
					violationResolver.AddViolation(new BSignatureViolation(violationMessage, () =>
					{
						signature.Delete();
					}));
				}
			}
		}

		/// <summary>
		/// Determines which constant idents are used in the code blocks of the given block.
		/// </summary>
		/// <param name="block">Block which contains the local interface and code blocks.</param>
		public IEnumerable<IFDataMember> GetAllUsedLocalConstants(IOfflineBlockBase block)
		{
			var constants = GetAllUserConstantIdents(block);

			// A constant counts as used if any ident has the same name or its comment marks it
			// OnlyForCompiler. For example, an unreferenced constant with the comment
			// "##OnlyForCompiler" is still returned.
			return block.BlockInterface.Constants.AllMembers.Where(t => IsUsedUserConstant(constants, t));
		}

		/// <summary>
		/// Determines, whether the given user constant is explicitly used as OnlyForCompiler.
		/// </summary>
		/// <param name="dataMember">User constant.</param>
		public bool IsUserConstantExplicitlyUsed(IFDataMember dataMember)
		{
			// Both checks guard TrimStart against a missing comment. The match is exact and
			// case-sensitive after leading '#' characters are removed: "#OnlyForCompiler" matches,
			// but " OnlyForCompiler" and "onlyforcompiler" do not.
			return dataMember.HasComments && dataMember.Comment != null && dataMember.Comment.TrimStart('#').Equals(OnlyForCompiler);
		}

		public ICodedProtectionValueConverter CreateValueConverter(TypeClass targetType)
		{
			return m_CodedProtectionFactory.CreateValueConverter(targetType);
		}

		public ICodedIdentificationViolationReader GetCodedIdentificationViolationReader()
		{
			// A new reader and validation factory are built on every call; nothing is cached.
			return new CodedIdentificationViolationReader(new ViolationValidationFactory());
		}

		public IDriverBlocksBSignatureRepositoryUpdate GetSignatureRepositoryUpdate()
		{
			if (m_SignatureRepositoryUpdate == null)
			{
				m_SignatureRepositoryUpdate = CreateSignatureRepositoryUpdate();
			}

			return m_SignatureRepositoryUpdate;
		}

		private IDriverBlocksBSignatureRepositoryUpdate CreateSignatureRepositoryUpdate()
		{
			// Only DevelopmentMode gets an updater backed by file access; every other mode gets
			// the disabled variant.
			if (m_LibraryCreationMode == LibraryCreationMode.DevelopmentMode)
			{
				return new DriverBlocksBSignatureRepositoryUpdate(TfsFileFactory.CreateTfsFileAccess());
			}

			return new DisabledDriverBlocksBSignatureRepositoryUpdate();
		}

		private void ResetBSignatureValues(IOfflineBlockBase block)
		{
			// Only B-signature mappings of used constants are visited, and the resetter gets no
			// resolver because nothing is reported while resetting.
			IIdentifierMappingVisitor<bool, IBSignatureViolationResolver> resetter = new BSignatureValueToLocalConstantResetter();
			foreach (var mapping in GetAllUsedLocalConstants(block).Select(t => LibraryIdentifierMappingFactory.CreateMapping(block, t.Name)).Where(t => t.IsBSignatureMapping))
			{
				mapping.Visit(resetter, null);
			}

			// After the per-constant reset, IfContentTracer signatures named by if comments in the
			// code are deleted.
			DeleteIfStructureBSignatureContainer(m_SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block));
		}

		private void DeleteIfStructureBSignatureContainer(IPersistedSignatureDescriptorDeterminer descriptorDeterminer)
		{
			var ifCommentNames = ResolveIfCommentNames(descriptorDeterminer.Block);
			// The matching signatures are copied to a list before Delete is called, so
			// AllSignatures is not enumerated while entries are being deleted.
			foreach (var signature in descriptorDeterminer.AllSignatures.Where(t => t.SignatureType == FailsafeBSignatureType.IfContentTracer 
				&& ifCommentNames.Contains(t.LocalConstantDefinition.LocalConstantName)).ToList())
			{
				signature.Delete();
			}
		}

		private List<string> ResolveIfCommentNames(IOfflineBlockBase blockBase)
		{
			var ifNameList = new List<string>();
			// The block's syntactical text is read one line at a time; only lines classified as if
			// comments add a name.
			using (var stringReader = new System.IO.StringReader(LibraryCodedProtectionFactory.GetSyntacticalText(blockBase)))
			{
				string line;
				while ((line = stringReader.ReadLine()) != null)
				{
					// Leading whitespace is removed so indented comment lines are classified the
					// same way as unindented ones.
					line = line.TrimStart();
					if (LibraryIdentifierMappingNameConventions.GetIfElementType(line) == IfElementType.Comment)
					{
						string ifName = LibraryIdentifierMappingNameConventions.GetIfName(line);
						// List.Contains keeps each if name once; each check is a linear scan of
						// the list.
						if (!ifNameList.Contains(ifName))
						{
							ifNameList.Add(ifName);
						}
					}
				}
			}

			return ifNameList;
		}

		private void AssignBSignatureValues(IOfflineBlockBase block, IBSignatureViolationResolver violationResolver)
		{
			foreach (var dataMember in GetAllUsedLocalConstants(block))
			{                
				AssignBSignatureValue(block, dataMember, violationResolver);
			}
		}

		private void AssignBSignatureValue(IOfflineBlockBase block, IFDataMember dataMember, IBSignatureViolationResolver violationResolver)
		{
			// Every mapping is visited here, without the IsBSignatureMapping filter used in verify
			// and reset, so the assigner handles non-B-signature mappings itself.
			IIdentifierMappingVisitor<bool, IBSignatureViolationResolver> assigner = new BSignatureValueToLocalConstantAssigner();

			LibraryIdentifierMappingFactory.CreateMapping(block, dataMember.Name).Visit(assigner, violationResolver);
		}

		private IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant> GetAllUserConstantIdents(IOfflineBlockBase block)
		{
			using (var identManager = block.RegisterIdentManager())
			{
				// Idents with null or empty names are dropped before the cast to IConstant.
				return identManager.IdentManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant),true).Where(t => !string.IsNullOrEmpty(t.Name)).Cast<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant>();
			}
		}

		private IEnumerable<IFDataMember> GetAllTracerValues(IOfflineBlockBase block)
		{
			var constants = GetAllUserConstantIdents(block);
			return block.BlockInterface.Constants.AllMembers.Where(t => IsUsedTracerValue(constants, t));
		}

		private bool IsUsedTracerValue(IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant> constants, IFDataMember dataMember)
		{
			// The name match is an exact, case-sensitive string comparison and runs as a linear
			// search over the idents for each constant.
			return constants.Any(x => x.Name == dataMember.Name) && IsTracerValue(dataMember);
		}

		private bool IsTracerValue(IFDataMember dataMember)
		{
			return m_ValidTracerValues.Contains(LibraryIdentifierMappingNameConventions.GetIfElementType(dataMember.Name));            
		}

		private bool IsUsedUserConstant(IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant> constants, IFDataMember dataMember)
		{
			return constants.Any(x => x.Name == dataMember.Name) || IsUserConstantExplicitlyUsed(dataMember);
		}

		/// <summary>
		/// Pre-tasks run top-down and main tasks bottom-up. For a root with children A and B the
		/// order is Pre(root), Pre(A), Main(A), Pre(B), Main(B), Main(root).
		/// </summary>
		private void Traverse(ICodedProtectionStrategyExecuter strategyExecuter, IFailsafeCodeElement failsafeCodeNode, IStackData stackData)
		{
			ExecuteTasks(strategyExecuter, failsafeCodeNode, stackData, CodedProtectionTaskPriority.PreTask);
			TraverseChildren(strategyExecuter, failsafeCodeNode, stackData);
			ExecuteTasks(strategyExecuter, failsafeCodeNode, stackData, CodedProtectionTaskPriority.MainTask);
		}

		private void ExecuteTasks(ICodedProtectionStrategyExecuter strategyExecuter, IFailsafeCodeElement failsafeCodeNode, IStackData stackData,
									CodedProtectionTaskPriority priorityToExecute)
		{
			strategyExecuter.ExecuteStrategies(failsafeCodeNode, stackData, priorityToExecute);
		}

		private void TraverseChildren(ICodedProtectionStrategyExecuter strategyExecuter, IFailsafeCodeElement failsafeCodeNode, IStackData stackData)
		{
			// The children are copied first, so strategies that change this node's child list
			// while a child is traversed do not break the loop; children added during the loop are
			// not visited.
			foreach (var child in failsafeCodeNode.Children.ToList())
			{
				Traverse(strategyExecuter, child, stackData);
			}
		}
	}
}
