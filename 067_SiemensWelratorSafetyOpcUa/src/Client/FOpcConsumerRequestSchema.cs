/*
 * Exposes, for one functional block, a library block resolved through the
 * F_OPC_UA_CONSUMER_REQUEST interface member, two UDTs resolved through the SAFETY_DATA and
 * NON_SAFETY_DATA members, the consumers linked to the block, and a stored code-generation
 * fingerprint. Nothing is cached: every property read repeats the interface lookup and the factory
 * call. Each Has* property runs the same Try* helper as its value property and returns only the
 * boolean, while the value property discards the boolean and returns the out value. The
 * fingerprint lives in the block's IFBlockInfo attribute set, and a fresh value can be computed
 * from the current interface for comparison.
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
	/// <summary>
	/// The debugger display calls DebugString, which resolves both UDTs through the factory again
	/// each time the value is shown.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	internal class FOpcConsumerRequestSchema
		: CoverSchemaBase
		, IFOpcConsumerRequestSchema
	{
		#region Constructors

		public FOpcConsumerRequestSchema(FunctionalBlockData functionalBlockData)
			: base(functionalBlockData)
		{
		}

		#endregion Constructors

		#region Properties

		#region IFOpcConsumerRequestSchema

		/// <summary>
		/// Indicates whether the F_OPC_UA_CONSUMER_REQUEST library block
		/// can be resolved successfully.
		/// </summary>
		public bool HasLibBlock
		{
			get
			{
				return this.TryCreateLibBlock(out _);
			}
		}

		/// <summary>
		/// The library block of this opc request schema if resolvable;
		/// otherwise null.
		/// See also <see cref="HasLibBlock"/>.
		/// </summary>
		public IFLibraryBlock LibBlock
		{
			get
			{
				CheckForDisposed();

				// The boolean result is dropped here, so this property reports failure only
				// through what the factory wrote to the out value; HasLibBlock exposes the
				// boolean.
				this.TryCreateLibBlock(out var libraryBlock);

				return libraryBlock;
			}
		}

		/// <summary>
		/// The null-conditionals cover a missing block, interface or
		/// F_OPC_UA_CONSUMER_REQUEST member before TypeData is read.
		/// </summary>
		private bool TryCreateLibBlock(out IFLibraryBlock libraryBlock)
		{
			var block = this.Block;

			var safetyData = block?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_REQUEST")
				?.TypeData.GetExternalType();

			return FailsafeObjectFactory.TryCreate(safetyData, out libraryBlock);
		}

		public IEnumerable<IFOpcUaConsumer> Consumers
		{
			get
			{
				CheckForDisposed();

				// The linked objects are collected when the getter runs, but the factory Create
				// call in the select is deferred, so it runs once per element on each enumeration
				// and enumerating twice builds the wrappers twice.
				return (
					from relatedObject in this.BlockData.FBlock
						.ExtractEncapsulatedCoreObject()
						.GetLinkedObjects(SafetyOverOpcUaConsumer.InRelations.RequestSchemaToConsumer)
						.ToListAndDispose()
					select FailsafeObjectFactory.Create<IFOpcUaConsumer>(relatedObject));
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
			// Assigning null first satisfies the out parameter on the early return, so a missing
			// or invalid member yields false with a null UDT.
			udt = null;

			// SingleOrDefault throws InvalidOperationException if the interface has two children
			// with the same name, instead of choosing one.
			var udtCoreObject = this.Block.BlockInterface.Children
				.SingleOrDefault(child => child.Name == udtName)?.TypeData.GetExternalType();
			// Types that fail IsValidNoRef are rejected here, so the factory only sees a found and
			// valid type.
			if (udtCoreObject == null || !udtCoreObject.IsValidNoRef())
			{
				return false;
			}

			return this.FailsafeObjectFactory.TryCreate(udtCoreObject, out udt);
		}

		public string CodeGenerationBlockInterfaceFingerprint
		{
			get
			{
				CheckForDisposed();
				// The getter only reads the value stored in the attribute set; it does not
				// recompute it from the interface.
				return this.BlockInfo.CodeGenerationFingerprint;
			}

			set
			{
				CheckForDisposed();
				this.BlockInfo.CodeGenerationFingerprint = value;
			}
		}

		public string CalculateNewCodeGenerationUdtFingerPrint()
		{
			// The result is computed from the current FBlock interface on every call and is never
			// written back here; storing it requires the CodeGenerationBlockInterfaceFingerprint
			// setter.
			return this.FBlock.BlockInterface.GetFingerPrint(InterfaceFingerPrintOptions.ExcludeDocumentation);
		}

		private IFBlockInfo BlockInfo
		{
			get
			{
				// The attribute set is fetched again on each access, and both explicit casts throw
				// InvalidCastException if the objects are not of the expected types.
				var block = (IFObject)this.FBlock.BlockInfo;
				var blockInfo = (IFBlockInfo)block.ExtractEncapsulatedCoreObject().GetAttributeSet(typeof(IFBlockInfo), true);

				return blockInfo;
			}
		}
		#endregion IFOpcConsumerRequestSchema

		protected override string DebugString()
		{
			var buffer = new System.Text.StringBuilder();

			buffer.Append(this.GetType().GetCompactName());
			buffer.Append(" Name=" + this.Name);

			buffer.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
			buffer.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));

			// The selector joins the two InstanceIds with an underscore, and a missing UDT
			// interpolates as empty text, so with no UDTs at all it reads "SchemaSelector=_".
			buffer.Append($" SchemaSelector={this.SafetyDataUdt?.InstanceId}_{this.NonSafetyDataUdt?.InstanceId}");

			return buffer.ToString();
		}
		#endregion Properties
	}
}
