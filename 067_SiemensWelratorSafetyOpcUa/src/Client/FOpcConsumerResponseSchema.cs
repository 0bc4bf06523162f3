/*
 * Exposes, for one functional block, a library block resolved through the
 * F_OPC_UA_CONSUMER_RESPONSE interface member, UDTs resolved through the SAFETY_DATA and
 * NON_SAFETY_DATA members, consumers linked through the
 * CoverFunctionBlockToSafetyOverOpcUaConsumer relation, and a stored code-generation fingerprint.
 * Each lookup is recomputed on every read, with no fields caching results. Each Has* property
 * returns only the boolean of the shared Try* helper, while the value property returns only its
 * out value. The fingerprint getter and setter work on the block's IFBlockInfo attribute set, and
 * a separate method computes a fresh fingerprint from the current interface.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
	[DebuggerDisplay("{DebugString(),nq}")]
	internal class FOpcConsumerResponseSchema
		: CoverSchemaBase
		, IFOpcConsumerResponseSchema
	{
		#region Constructors

		public FOpcConsumerResponseSchema(FunctionalBlockData functionalBlockData)
			: base(functionalBlockData)
		{
		}

		#endregion Constructors

		#region Properties

		#region IFOpcConsumerResponseSchema

		public bool HasLibBlock
		{
			get
			{
				return this.TryCreateLibBlock(out _);
			}
		}

		public IFLibraryBlock LibBlock
		{
			get
			{
				this.CheckForDisposed();

				// The boolean is discarded, so a failed resolution shows only through the out
				// value the factory wrote; HasLibBlock reports the boolean.
				this.TryCreateLibBlock(out var libraryBlock);

				return libraryBlock;
			}
		}

		/// <summary>
		/// A missing F_OPC_UA_CONSUMER_RESPONSE member is guarded by the null-conditionals,
		/// so TypeData is only read on a found member.
		/// </summary>
		private bool TryCreateLibBlock(out IFLibraryBlock libraryBlock)
		{
			var block = this.Block;

			var safetyData = block?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_RESPONSE")
				?.TypeData.GetExternalType();

			return FailsafeObjectFactory.TryCreate(safetyData, out libraryBlock);
		}

		#endregion IFOpcConsumerResponseSchema

		#region ICoverSchema

		public IEnumerable<IFOpcUaConsumer> Consumers
		{
			get
			{
				this.CheckForDisposed();

				// The list of linked objects is built when the getter runs, but each factory
				// Create call is deferred to enumeration, so every enumeration creates new
				// wrappers.
				return (
					from relatedObject in this.BlockData.FBlock
						.ExtractEncapsulatedCoreObject()
						.GetLinkedObjects(SafetyOverOpcUaConsumer.InRelations.CoverFunctionBlockToSafetyOverOpcUaConsumer)
						.ToListAndDispose()
					select this.FailsafeObjectFactory.Create<IFOpcUaConsumer>(relatedObject));
			}
		}

		public bool HasSafetyDataUdt
		{
			get
			{
				return this.TryGetSafetyDataUdt(out _);
			}
		}

		public IUdt SafetyDataUdt
		{
			get
			{
				this.CheckForDisposed();

				this.TryGetSafetyDataUdt(out var udt);

				return udt;
			}
		}

		private bool TryGetSafetyDataUdt(out IUdt udt)
		{
			return this.GetUdtFromBlockInterface("SAFETY_DATA", out udt);
		}

		public bool HasNonSafetyDataUdt
		{
			get
			{
				return this.TryGetNonSafetyDataUdt(out _);
			}
		}

		public IUdt NonSafetyDataUdt
		{
			get
			{
				this.CheckForDisposed();

				this.TryGetNonSafetyDataUdt(out var udt);

				return udt;
			}
		}

		private bool TryGetNonSafetyDataUdt(out IUdt udt)
		{
			return this.GetUdtFromBlockInterface("NON_SAFETY_DATA", out udt);
		}

		private bool GetUdtFromBlockInterface(string udtName, out IUdt udt)
		{
			// The out parameter is set first so both early-false paths leave udt null.
			udt = null;

			// SingleOrDefault throws InvalidOperationException when two children share the name;
			// TryCreateLibBlock guards nulls, but this line dereferences Block and BlockInterface
			// directly.
			var udtCoreObject = this.Block.BlockInterface.Children
				.SingleOrDefault(child => child.Name == udtName)?.TypeData.GetExternalType();
			if (udtCoreObject == null || !udtCoreObject.IsValidNoRef())
			{
				return false;
			}

			return this.FailsafeObjectFactory.TryCreate(udtCoreObject, out udt);
		}

		#endregion ICoverSchema

		#region IFOpcConsumerResponseSchema

		public string CodeGenerationBlockInterfaceFingerprint
		{
			get
			{
				this.CheckForDisposed();
				// The getter returns what was last stored in the attribute set, not a value
				// derived from the current interface.
				return this.BlockInfo.CodeGenerationFingerprint;
			}
			set
			{
				this.CheckForDisposed();
				this.BlockInfo.CodeGenerationFingerprint = value;
			}
		}

		public string CalculateNewCodeGenerationUdtFingerPrint()
		{
			// The value is recomputed from FBlock's interface on each call with
			// ExcludeDocumentation and is not stored; the setter above must be called to persist
			// it.
			return this.FBlock.BlockInterface.GetFingerPrint(InterfaceFingerPrintOptions.ExcludeDocumentation);
		}
		#endregion IFOpcConsumerResponseSchema

		private IFBlockInfo BlockInfo
		{
			get
			{
				// The attribute set is fetched again on every access, and the explicit casts throw
				// InvalidCastException on unexpected types.
				var block = (IFObject)this.FBlock.BlockInfo;
				var blockInfo = (IFBlockInfo)block.ExtractEncapsulatedCoreObject().GetAttributeSet(typeof(IFBlockInfo), true);

				return blockInfo;
			}
		}

		protected override string DebugString()
		{
			var buffer = new System.Text.StringBuilder();

			buffer.Append(this.GetType().GetCompactName());
			buffer.Append(" Name=" + this.Name);

			buffer.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
			buffer.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));

			// The InstanceIds are joined with an underscore, and a missing UDT renders as empty,
			// for example "SchemaSelector=_" when neither resolves.
			buffer.Append($" SchemaSelector={this.SafetyDataUdt?.InstanceId}_{this.NonSafetyDataUdt?.InstanceId}");

			return buffer.ToString();
		}
		#endregion Properties
	}
}
