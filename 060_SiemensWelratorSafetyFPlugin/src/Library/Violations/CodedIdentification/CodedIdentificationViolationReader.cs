namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.Basics.PackagingService;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
	using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
	using Siemens.Welrator.Safety.FPlugin.Library.Factory;
	using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
	using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes;
	using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

    /// <summary>
    /// Builds the violation databases lazily from the rule XML; the parsed maps are static and
    /// shared by all instances.
    /// </summary>
    internal sealed class CodedIdentificationViolationReader : ICodedIdentificationViolationReader
	{
		#region Constants

		#region Fields

		/// <summary> Name of the violation file. </summary>
		private const string ViolationFileName = "Simatic-Safety-FPlugin-CodedIdentificationViolations.xml";
		/// <summary> The block element. </summary>
		private const string BlockElement = "Block";

		/// <summary> The b signature element. </summary>
		private const string BSignatureElement = "BSignature";

		/// <summary> The violation element. </summary>
		private const string ViolationElement = "Violation";

		/// <summary> The reference element. </summary>
		private const string ReferenceElement = "Reference";

		/// <summary> Name of the block guid attribute. </summary>
		private const string BlockGuidAttribute = "VersionGuid";

		/// <summary> Name of the block name attribute. </summary>
		private const string BlockNameAttribute = "name";

		/// <summary> Name of the variable name attribute. </summary>
		private const string VariableNameAttribute = "variableName";

		/// <summary> Name of the identifier attribute. </summary>
		private const string IdAttribute = "id";

		/// <summary> Name of the type attribute. </summary>
		private const string TypeAttribute = "type";

		/// <summary> Name of the safety system version attribute. </summary>
		private const string SafetySystemVersionAttribute = "safetySystemVersion";

		/// <summary> Name of the array index attribute. </summary>
		private const string ArrayIndexAttribute = "arrayIndex";

		/// <summary> Name of the failsafe fixed b signature type attribute. </summary>
		private const string FailsafeFixedBSignatureTypeAttribute = "failsafeFixedBSignatureType";

		#endregion

		#endregion

		#region Fields

		/// <summary> The violation database map. </summary>
		private static Dictionary<ViolationTypeIdentifier, IViolationDatabase> s_ViolationDatabaseMap;
		/// <summary> The block definition map. </summary>
		private static Dictionary<int, BlockDefinitionElement> s_BlockDefinitionMap;
		/// <summary> Map of the b signatures. </summary>
		private static Dictionary<int, List<BSignatureData>> s_BSignatureMap;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		///
		/// <param name="validationFactory"> The violation validation factory. </param>
		public CodedIdentificationViolationReader(IViolationValidationFactory validationFactory)
		{
			if (validationFactory == null) throw new ArgumentNullException(nameof(validationFactory));
			this.ValidationFactory  = validationFactory;
			// Each new instance empties the shared static maps, so the next access reads the
			// database again.
			s_ViolationDatabaseMap  = new Dictionary<ViolationTypeIdentifier, IViolationDatabase>();
			s_BlockDefinitionMap    = new Dictionary<int, BlockDefinitionElement>();
			s_BSignatureMap         = new Dictionary<int, List<BSignatureData>>();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the validation factory.
		/// </summary>
		///
		/// <value> The validation factory. </value>
		private IViolationValidationFactory ValidationFactory { get; }

		/// <summary>
		/// Gets the violation database dictionary. Volatile memory.
		/// </summary>
		///
		/// <value> The violation database dictionary. </value>
		public IEnumerable<IViolationDatabase> ValidationDatabases
		{
			get { return this.ViolationDatabaseMap.Values; }
		}

		#endregion

		#region IValidationDatabase

		/// <summary>
		/// Executes the validation using the signature repository reader.
		/// </summary>
		///
		/// <param name="signatureRepositoryReader"> The IBSignature repository reader. </param>
		public void Exectute(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader)
		{
			// The combined list of violations is discarded here.
			this.Validate(signatureRepositoryReader, out _);
		}

		public void Validate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader,
							 out IEnumerable<ICodedIdentificationViolation> violations)
		{
			var combinedViolations = new List<ICodedIdentificationViolation>();
			foreach (var database in this.ValidationDatabases)
			{
				// The out parameter is reused for each database and replaced by the combined list
				// at the end.
				database.Validate(signatureRepositoryReader, out violations);
				combinedViolations.AddRange(violations);
			}
			violations = combinedViolations;
		}

		public bool Validate(Guid versionGuid, IBSignature bSignature, out IEnumerable<ICodedIdentificationViolation> violations)
		{
			var result = new List<ICodedIdentificationViolation>();

			foreach (var database in this.ValidationDatabases)
			{
				if (!database.IsValid(versionGuid, bSignature, out var violationDatabaseResult))
				{
					result.AddRange(violationDatabaseResult);
				}
			}

			violations = result;
			// True only when no database reported a violation for this signature.
			return !result.Any();
		}

		public bool IsBlockInvolved(IEngineeringBlock block)
		{
			foreach (var database in this.ValidationDatabases)
			{
				if (database.IsBlockInvolved(block))
				{
					return true;
				}
			}
			return false;
		}

		public void UpdateRepositoryAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader)
		{
			this.ValidationDatabases.ForEach(t => t.UpdateRepositoryAndValidate(signatureRepositoryReader));
		}

		public void UpdateSignatureValueAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader, IBSignature signature)
		{
			this.ValidationDatabases.ForEach(t => t.UpdateBSignatureValueAndValidate(signatureRepositoryReader, signature));
		}

		#endregion

		#region ViolationMap

		/// <summary>
		/// Gets a map of the violation databases.
		/// </summary>
		///
		/// <value> A dictionary of violation databases. </value>
		private Dictionary<ViolationTypeIdentifier, IViolationDatabase> ViolationDatabaseMap
		{
			get
			{
				// An empty map counts as not loaded; a database file with no Violation elements is
				// read again on every access.
				if (!s_ViolationDatabaseMap.Any()) this.ReadXmlDatabase();
				return s_ViolationDatabaseMap;
			}
		}

		/// <summary> Reads the XML database. </summary>
		private void ReadXmlDatabase()
		{
			s_ViolationDatabaseMap.Clear();
			s_BlockDefinitionMap.Clear();
			s_BSignatureMap.Clear();
			var database = XDocument.Parse(this.GetContent());
			foreach (var block in database.Descendants(BlockElement))
			{
				this.ReadBlock(block);
				foreach (var bSignature in block.Descendants(BSignatureElement))
				{
					// Relies on the dictionary returning the block just added as last; this holds
					// only while nothing has been removed from the map.
					this.ReadBSignature(s_BlockDefinitionMap.Last().Key, bSignature);
				}
			}

			// Violations are read after all blocks because their references look up blocks by id.
			foreach (var violation in database.Descendants(ViolationElement))
			{
				this.ReadViolations(violation);
			}
		}

		private string GetContent()
		{
			// The data package takes precedence; the loose XML file is used only when the package
			// is missing.
			var misraDatabasePath = this.GetViolationFile("Siemens.Simatic.Safety.FPlugin.mpk");
			if (File.Exists(misraDatabasePath))
			{
				using (var stream = new FileStream(misraDatabasePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (var package = PackagingAccess.Open(stream))
				using (var textReader = new StreamReader(package.OpenStream(package.GetFiles().Single(t => t.Equals(ViolationFileName)))))
					return textReader.ReadToEnd();
			}

			var filename = this.GetViolationFile(ViolationFileName);
			if (File.Exists(filename))
			{
				using (var fileReader = new StreamReader(new FileStream(filename, FileMode.Open)))
					return fileReader.ReadToEnd();
			}
			else
			{
				throw new InvalidOperationException($"Neither mpk {misraDatabasePath} nor single file {filename} found to load content.");
			}
		}

		/// <summary>
		/// Gets the full name of the violation file.
		/// </summary>
		///
		/// <param name="filename"> Name of the file. </param>
		///
		/// <returns> The full name of the violation file. </returns>
		private string GetViolationFile(string filename)
		{
			return Path.GetFullPath(Path.Combine(PlatformEnvironment.BinDirectory, @"..\Data\S7FP\BusinessLogic\" + filename));
		}

		/// <summary>
		/// Reads the violations.
		/// </summary>
		///
		/// <param name="violationElement"> The violation element. </param>
		private void ReadViolations(XElement violationElement)
		{
			// Parsing is case sensitive; an unknown type name or a missing attribute throws.
			var violationType = (ViolationType)Enum.Parse(typeof(ViolationType), violationElement.Attribute(TypeAttribute).Value);
			var safetySystemVersion = int.Parse(violationElement.Attribute(SafetySystemVersionAttribute).Value);
			var identifier = new ViolationTypeIdentifier(violationType, safetySystemVersion);
			// Violations with the same type and safety system version share one database.
			if (!s_ViolationDatabaseMap.TryGetValue(identifier, out var violationDatabase))
			{
				violationDatabase = new ViolationDatabase(identifier, this.GetViolationValidator(violationType));
				s_ViolationDatabaseMap.Add(identifier, violationDatabase);
			}
			this.ReadReference(violationDatabase, violationElement.Descendants(ReferenceElement));
		}

		/// <summary>
		/// Gets the violation validator.
		/// </summary>
		///
		/// <param name="violationType"> Type of the violation. </param>
		///
		/// <returns> The violation validator. </returns>
		private IViolationDatabaseValidator GetViolationValidator(ViolationType violationType)
		{
			return this.ValidationFactory.GetViolationValidator(violationType);
		}

		/// <summary>
		/// Reads the reference.
		/// </summary>
		///
		/// <param name="violationDatabase">  The violation database. </param>
		/// <param name="referenceElements"> The violation element. </param>
		private void ReadReference(IViolationDatabase violationDatabase, IEnumerable<XElement> referenceElements)
		{
			// A violation must reference exactly two blocks; any other count stops the whole read.
			if (referenceElements.Count() != 2)
				throw new InvalidOperationException("The reference count of a violation must be 2.");
			var firstId = int.Parse(referenceElements.First().Attribute(IdAttribute).Value);
			var firstBlock = new Tuple<BlockDefinitionElement, List<BSignatureData>>(this.GetBlockDefinitionById(firstId), this.GetBSignatureMapById(firstId));
			var secondId = int.Parse(referenceElements.Last().Attribute(IdAttribute).Value);
			var secondBlock = new Tuple<BlockDefinitionElement, List<BSignatureData>>(this.GetBlockDefinitionById(secondId), this.GetBSignatureMapById(secondId));
			// Every signature of the first block is paired with every signature of the second,
			// e.g. 3 and 4 signatures give 12 violations.
			foreach (var firstSignature in firstBlock.Item2)
			{
				foreach (var secondSignature in secondBlock.Item2)
				{
					// Differing signatures have no operator or calculation, so they use the
					// constructor without a combined value.
					if (this.HasViolationCombinedValue(violationDatabase.ViolationTypeIdentifier.ViolationType))
					{
						violationDatabase.AddViolation(new CodedIdentificationViolation(new ViolationData(firstBlock.Item1.VersionGuid, firstBlock.Item1.BlockDisplayName, firstSignature),
							new ViolationData(secondBlock.Item1.VersionGuid, secondBlock.Item1.BlockDisplayName, secondSignature), this.HasViolationCombinedValue(violationDatabase.ViolationTypeIdentifier.ViolationType),
							this.GetViolationCalculation(violationDatabase.ViolationTypeIdentifier.ViolationType),
							this.GetViolationOperator(violationDatabase.ViolationTypeIdentifier.ViolationType)));
					}
					else
					{
						violationDatabase.AddViolation(new CodedIdentificationViolation(new ViolationData(firstBlock.Item1.VersionGuid, firstBlock.Item1.BlockDisplayName, firstSignature),
							new ViolationData(secondBlock.Item1.VersionGuid, secondBlock.Item1.BlockDisplayName, secondSignature)));
					}
				}
			}
		}

		/// <summary>
		/// Gets the violation operator.
		/// </summary>
		///
		/// <param name="violationType"> Type of the violation. </param>
		///
		/// <returns> A string. </returns>
		private string GetViolationOperator(ViolationType violationType)
		{
			switch (violationType)
			{
				case ViolationType.MaxDistance:
				case ViolationType.MinDistance:
					return "+";
				case ViolationType.UniqueDifference:
					return "-";
				default:
					throw new InvalidOperationException($"The violation type has not violation operator. {violationType}");
			}
		}

		/// <summary>
		/// Query if 'violationType' has violation combined value.
		/// </summary>
		///
		/// <param name="violationType"> Type of the violation. </param>
		///
		/// <returns> True if violation combined value, false if not. </returns>
		private bool HasViolationCombinedValue(ViolationType violationType)
		{
			switch (violationType)
			{
				case ViolationType.MaxDistance:
				case ViolationType.MinDistance:
				case ViolationType.UniqueDifference:
					return true;
				case ViolationType.DifferentSignature:
					return false;
				default:
					throw new InvalidOperationException($"The violation type is not supported. {violationType}");
			}
		}

		/// <summary>
		/// Gets the violation calculation.
		/// </summary>
		///
		/// <param name="violationType"> Type of the violation. </param>
		///
		/// <returns> The violation calculation. </returns>
		private Func<Tuple<ViolationData, ViolationData>, int> GetViolationCalculation(ViolationType violationType)
		{
			switch (violationType)
			{
				case ViolationType.MaxDistance:
				case ViolationType.MinDistance:
					// Maximum and minimum distance both sum the values, e.g. 7 + 5 = 12; unchecked
					// int arithmetic wraps on overflow.
					return (t => t.Item1.Value + t.Item2.Value);
				case ViolationType.UniqueDifference:
					// Order matters: first minus second, e.g. 7 - 5 = 2 but 5 - 7 = -2.
					return (t => t.Item1.Value - t.Item2.Value);
				default:
					throw new InvalidOperationException($"The violation type has no violation calculation. {violationType}");
			}
		}

		/// <summary>
		/// Gets a byte signature for the map.
		/// </summary>
		///
		/// <param name="firstId"> Identifier for the first. </param>
		///
		/// <returns> The byte signature map id. </returns>
		private List<BSignatureData> GetBSignatureMapById(int firstId)
		{
			// Throws when the block id has no signatures, so every referenced block needs at least
			// one BSignature element.
			return s_BSignatureMap.Single(t => t.Key == firstId).Value;
		}

		/// <summary>
		/// Gets a block definition by the id.
		/// </summary>
		///
		/// <param name="firstId"> Identifier for the first. </param>
		///
		/// <returns> The block definition by id. </returns>
		private BlockDefinitionElement GetBlockDefinitionById(int firstId)
		{
			// Throws when a reference names an id no Block element defined.
			return s_BlockDefinitionMap.Single(t => t.Key == firstId).Value;
		}

		/// <summary>
		/// Reads a b signature.
		/// </summary>
		///
		/// <param name="blockId">         Identifier for the block. </param>
		/// <param name="bSignatureElement"> The b signature element. </param>
		private void ReadBSignature(int blockId, XElement bSignatureElement)
		{
			if (!s_BSignatureMap.TryGetValue(blockId, out var byteSignatures))
			{
				byteSignatures = new List<BSignatureData>();
				s_BSignatureMap.Add(blockId, byteSignatures);
			}
			// Starts with value 0; real values come later from the signature repository.
			byteSignatures.Add(new BSignatureData(this.GetVariableNameAttribute(bSignatureElement), this.GetFixedBSignatureTypeAttribute(bSignatureElement), this.GetArrayIndexAttribute(bSignatureElement), 0));
		}

		/// <summary>
		/// Gets array index attribute.
		/// </summary>
		///
		/// <param name="bSignatureElement"> The b signature element. </param>
		///
		/// <returns> The array index attribute. </returns>
		private string GetArrayIndexAttribute(XElement bSignatureElement)
		{
			return bSignatureElement.Attribute(ArrayIndexAttribute).Value;
		}

		/// <summary>
		/// Gets fixed b signature type attribute.
		/// </summary>
		///
		/// <param name="bSignatureElement"> The b signature element. </param>
		///
		/// <returns> The fixed b signature type attribute. </returns>
		private FailsafeFixedBSignatureType GetFixedBSignatureTypeAttribute(XElement bSignatureElement)
		{
			return (FailsafeFixedBSignatureType)Enum.Parse(typeof(FailsafeFixedBSignatureType),
				bSignatureElement.Attribute(FailsafeFixedBSignatureTypeAttribute).Value);
		}

		/// <summary>
		/// Gets variable name attribute.
		/// </summary>
		///
		/// <param name="bSignatureElement"> The b signature element. </param>
		///
		/// <returns> The variable name attribute. </returns>
		private string GetVariableNameAttribute(XElement bSignatureElement)
		{
			return bSignatureElement.Attribute(VariableNameAttribute).Value;
		}

		/// <summary>
		/// Reads a block.
		/// </summary>
		///
		/// <param name="element"> The element. </param>
		private void ReadBlock(XElement element)
		{
			// A duplicate block id throws, as the map key must be unique.
			s_BlockDefinitionMap.Add(int.Parse(element.Attribute(IdAttribute).Value), new BlockDefinitionElement(element.Attribute(BlockNameAttribute).Value, Guid.Parse(element.Attribute(BlockGuidAttribute).Value)));
		}
		#endregion
	}
}
