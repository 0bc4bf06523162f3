/*
 * Exposes an instance data block that always reports itself as a cover block. It gives access to
 * the consumer reached through the CoverInstanceDataBlockToSafetyOverOpcUaConsumer relation, to
 * the response schema extension of the block's function block, and to the UDTs typed by the
 * SAFETY_DATA and NON_SAFETY_DATA interface members. Nothing is cached, so each read repeats the
 * relation or interface lookup and the factory call. HasConsumer and HasSchema are the checks that
 * make Consumer and Schema usable: Consumer throws without a consumer, and Schema reads the
 * function block without checking.
 */
using System;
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
	/// Implementation of a <see cref="IFOpcConsumerResponseInstance"/> instance.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	internal class FOpcConsumerResponseInstance
		: FFrameLogicBlock
		, IFOpcConsumerResponseInstance
	{
		#region Constructors

		public FOpcConsumerResponseInstance(FunctionalBlockData functionalBlockData)
			: base(functionalBlockData)
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// This holds for every instance of this type, whatever the wrapped block contains.
		/// </summary>
		public override bool IsCoverBlock => true;

		#region IFOpcConsumerResponseInstance

		public IFOpcUaConsumer Consumer
		{
			get
			{
				// This uses the same relation as the lookup below, so the exception is raised
				// before the single-object lookup would run on an empty relation.
				if (!this.HasConsumer)
				{
					throw new InvalidOperationException("This cover instance has no consumer.");
				}

				var consumer = this.BlockData.FBlock.ExtractEncapsulatedCoreObject()
					.GetLinkedObject(SafetyOverOpcUaConsumer.InRelations.CoverInstanceDataBlockToSafetyOverOpcUaConsumer);

				return this.FailsafeObjectFactory.Create<IFOpcUaConsumer>(consumer);
			}
		}

		public bool HasConsumer
		{
			get
			{
				return this.BlockData.FBlock.ExtractEncapsulatedCoreObject()
					.HasLinkedObject(SafetyOverOpcUaConsumer.InRelations.CoverInstanceDataBlockToSafetyOverOpcUaConsumer);
			}
		}

		/// <summary>
		/// HasSchema is not consulted here, so callers check it first because FunctionBlock is read
		/// unconditionally.
		/// </summary>
		public IFOpcConsumerResponseSchema Schema => this.InstanceDataBlock.FunctionBlock.GetFBlockExtension<IFOpcConsumerResponseSchema>();

		public bool HasSchema => this.InstanceDataBlock.HasFunctionBlock;

		#endregion IFOpcConsumerResponseInstance

		/// <summary>
		/// The explicit cast throws InvalidCastException if the wrapped block is not an instance
		/// data block; Schema and HasSchema both depend on it.
		/// </summary>
		private IFInstanceDataBlock InstanceDataBlock => (IFInstanceDataBlock)this.Block;

		#region ICoverInstance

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

		public bool HasSafetyDataUdt
		{
			get
			{
				return this.TryGetSafetyDataUdt(out _);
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

		public bool HasNonSafetyDataUdt
		{
			get
			{
				return this.TryGetNonSafetyDataUdt(out _);
			}
		}

		private bool GetUdtFromBlockInterface(string name, out IUdt udt)
		{
			udt = null;

			// FirstOrDefault takes the first child with a matching name, so duplicate names
			// resolve silently to the earliest member rather than throwing.
			var udtCoreObject = this.Block.BlockInterface.Children
				.FirstOrDefault(x => x.Name == name)?.TypeData.GetExternalType();
			// A missing or IsValidNoRef-rejected type returns false with udt still null from the
			// assignment above.
			if (udtCoreObject == null || !udtCoreObject.IsValidNoRef())
			{
				return false;
			}

			return this.FailsafeObjectFactory.TryCreate(udtCoreObject, out udt);
		}

		#endregion ICoverInstance

		protected override string DebugString()
		{
			var buffer = new System.Text.StringBuilder();

			buffer.Append(this.GetType().GetCompactName());
			buffer.Append(" Name=" + this.Name);

			buffer.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
			buffer.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));

			// The selector joins the two InstanceIds with an underscore; a missing UDT leaves its
			// side empty.
			buffer.Append($" SchemaSelector={this.SafetyDataUdt?.InstanceId}_{this.NonSafetyDataUdt?.InstanceId}");

			return buffer.ToString();
		}
		#endregion Properties
	}
}
