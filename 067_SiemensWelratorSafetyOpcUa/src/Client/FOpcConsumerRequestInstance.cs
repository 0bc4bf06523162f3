/*
 * Presents an instance data block as an OPC UA consumer request instance. It exposes the linked
 * consumer, the schema taken from the block's function block extension, and the SAFETY_DATA and
 * NON_SAFETY_DATA UDTs found in the block interface. Nothing is cached: every property reads the
 * underlying block again on each access. The getters that return objects call CheckForDisposed
 * first, while the Has* checks do not.
 */
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using System.Text;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The debugger shows the output of DebugString, and nq leaves it without surrounding quotes.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class FOpcConsumerRequestInstance : FFrameLogicBlock, IFOpcConsumerRequestInstance
    {
        public FOpcConsumerRequestInstance(FunctionalBlockData functionalBlockData) : base(functionalBlockData)
        {
        }

        public override bool IsCoverBlock => true;


        /// <summary>
        /// Gets the consumer associated with this requestInstance by linked object "InRelations". <br/>
        /// One instance is linked always to one consumer.
        /// </summary>
        /// <value>
        /// The consumer.
        /// </value>
        public IFOpcUaConsumer? Consumer
        {
            get
            {
                CheckForDisposed();

                // Follows the request-instance-to-consumer relation, materializes the linked
                // objects through ToListAndDispose, and wraps each one as an IFOpcUaConsumer. It
                // returns the first of these, or null when no object is linked.
                return
                    BlockData.FBlock.ExtractEncapsulatedCoreObject()
                        .GetLinkedObjects(SafetyOverOpcUaConsumer.InRelations.RequestInstanceToConsumer)
                        .ToListAndDispose()
                        .Select(x => FailsafeObjectFactory.Create<IFOpcUaConsumer>(x))
                        .FirstOrDefault();
            }
        }


        /// <summary>
        /// Indicates that this IFOpcUaConsumerInstance has an associated consumer.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has consumer; otherwise, <c>false</c>.
        /// </value>
        public bool HasConsumer =>
            BlockData.FBlock.ExtractEncapsulatedCoreObject()
                .HasLinkedObjects(SafetyOverOpcUaConsumer.InRelations.RequestInstanceToConsumer);

        public IFOpcConsumerRequestSchema? Schema => InstanceDataBlock.FunctionBlock.GetFBlockExtension<IFOpcConsumerRequestSchema>();

        public bool HasSchema => InstanceDataBlock.HasFunctionBlock;

        /// <summary>
        /// This cast throws if Block is not an IFInstanceDataBlock, so Schema and HasSchema both
        /// depend on it holding.
        /// </summary>
        private IFInstanceDataBlock InstanceDataBlock => (IFInstanceDataBlock)Block;

        public IUdt? SafetyDataUdt
        {
            get
            {
                CheckForDisposed();
                // The boolean result is ignored, because udt is already null when the lookup
                // fails.
                this.TryGetSafetyDataUdt(out IUdt? udt);
                return udt;
            }
        }

        private bool TryGetSafetyDataUdt(out IUdt? udt)
        {
            return this.GetUdtFromBlockInterface("SAFETY_DATA", out udt);
        }

        public bool HasSafetyDataUdt => this.TryGetSafetyDataUdt(out IUdt? _);

        public IUdt? NonSafetyDataUdt
        {
            get
            {
                CheckForDisposed();
                this.TryGetNonSafetyDataUdt(out IUdt? udt);
                return udt;
            }
        }

        private bool TryGetNonSafetyDataUdt(out IUdt? udt)
        {
            return this.GetUdtFromBlockInterface("NON_SAFETY_DATA", out udt);
        }


        public bool HasNonSafetyDataUdt => this.TryGetNonSafetyDataUdt(out IUdt? _);

        private bool GetUdtFromBlockInterface(string name, out IUdt? udt)
        {
            udt = null;
            // The && chain stops at the first failing step. The lookup succeeds only if an
            // interface child with exactly this name exists, its type resolves to an external
            // type, that type passes IsValidNoRef, and the factory creates the UDT. If the chain
            // stops before TryCreate, udt remains null.
            return Block.BlockInterface.Children.FirstOrDefault(x => x.Name == name)?.TypeData.GetExternalType() is { } udtCore
                && udtCore.IsValidNoRef()
                && FailsafeObjectFactory.TryCreate(udtCore, out udt);
        }

        protected override string DebugString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.GetType().GetCompactName());

            // Add more details to the debug string for this type.
            sb.Append(" Name=" + this.Name);
            sb.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
            sb.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));
            // A missing UDT gives an empty segment around the underscore. For example, a block
            // with only a safety UDT of instance id 5 shows "SchemaSelector=5_".
            sb.Append($" SchemaSelector={this.SafetyDataUdt?.InstanceId}_{this.NonSafetyDataUdt?.InstanceId}");

            return sb.ToString();
        }
    }

}
