namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities
{
    using System;
    using Core.SignatureService.FunctionalSignature.Entities;
    using Core.SignatureService.FunctionalSignature.Entities.Components;
    using Core.SignatureService.FunctionalSignature.Factories;
    using Core.SignatureService.FunctionalSignature.Visualization;
    using Interface.CompileInterface;
    using Interface.FOM;
    using Calculation;
    using FOM.FBlocks;

    /// <summary>
    /// Defines the OPC UA consumer functional element and implements the
    /// <see cref="IOpcUaConsumerFunctionalElement" /> interface.
    /// </summary>
    /// <seealso cref="BaseFunctionalElement" />
    /// <seealso cref="IOpcUaConsumerFunctionalElement" />
    internal class OpcUaConsumerFunctionalElement : BaseFunctionalElement, IOpcUaConsumerFunctionalElement
    {
        /// <summary>
        /// Holds the OPC UA consumer data accessor used as basis for the calculation.
        /// </summary>
        /// <seealso cref="IOpcUaConsumerDataAccessor" />
        private readonly IOpcUaConsumerDataAccessor m_OpcUaConsumerDataAccessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConsumerFunctionalElement" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The factory.</param>
        /// <param name="opcUaConsumerDataAccessor">The OPC UA consumer data accessor.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// If <paramref name="opcUaConsumerDataAccessor"/> is null.
        /// </exception>
        public OpcUaConsumerFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory,
            IOpcUaConsumerDataAccessor opcUaConsumerDataAccessor)
            : base(parent, fSignatureFactory)
        {
            // Every property and GetDebugInfo read through this accessor, so it must be non-null
            // here; the element stores no values of its own.
            m_OpcUaConsumerDataAccessor = opcUaConsumerDataAccessor ?? throw new ArgumentNullException(nameof(opcUaConsumerDataAccessor));
        }

        /// <inheritdoc />
        public uint SafetyProviderIDConfigured => m_OpcUaConsumerDataAccessor.SafetyProviderIDConfigured;

        /// <inheritdoc />
        public uint SafetyConsumerIDConfigured => m_OpcUaConsumerDataAccessor.SafetyConsumerIDConfigured;

        /// <inheritdoc />
        public string SafetyBaseIDConfigured => m_OpcUaConsumerDataAccessor.SafetyBaseIDConfigured;

        /// <inheritdoc />
        public uint SafetyProviderLevel => m_OpcUaConsumerDataAccessor.SafetyProviderLevel;

        /// <inheritdoc />
        public uint SafetyStructureSignature => m_OpcUaConsumerDataAccessor.SafetyStructureSignature;

        /// <inheritdoc />
        public uint SafetyConsumerTimeout => m_OpcUaConsumerDataAccessor.SafetyConsumerTimeout;

        /// <inheritdoc />
        public bool SafetyOperatorAckNecessary => m_OpcUaConsumerDataAccessor.SafetyOperatorAckNecessary;

        /// <inheritdoc />
        public ushort SafetyErrorIntervalLimit => m_OpcUaConsumerDataAccessor.SafetyErrorIntervalLimit;

        /// <inheritdoc />
        public IUdt SafetyDataUdt => m_OpcUaConsumerDataAccessor.SafetyDataUdt;

        /// <inheritdoc />
        public uint DesignatedCycleTime => m_OpcUaConsumerDataAccessor.DesignatedCycleTime;

        /// <inheritdoc />
        public IFInstanceDataBlock ResponseInstance => m_OpcUaConsumerDataAccessor.ResponseInstance;

        /// <inheritdoc />
        public ICompileInterfaceMember GetUserEvtalinblePassValuesUdt()
        {
            // Delegated on every call; nothing is cached, so the result follows the accessor's
            // current state.
            return m_OpcUaConsumerDataAccessor.GetUserEvtalinblePassValuesUdt();
        }

        /// <summary>
        /// Implements the <see cref="M:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFunctionalElement.GetDebugInfo" /> method.
        /// </summary>
        /// <returns>The calculation debug information.</returns>
        /// <seealso cref="IDebugInfoData"/>
        public IDebugInfoData GetDebugInfo()
        {
            // The data accessor itself is returned as the debug information, so debug output shows
            // the same source the signature values are read from.
            return m_OpcUaConsumerDataAccessor;
        }

        /// <summary>
        /// Implements the <see cref="P:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFunctionalElement.Visualize" /> property.
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The hierarchy level.</param>
        /// <seealso cref="IVisualizer" />
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast selects the visualizer overload for extension based elements, which reaches
            // this element through GetBaseFunctionalElement.
            visualizer.Visualize((IExtensionBasedFunctionalElement)this, level);
        }

        /// <inheritdoc />
        BaseFunctionalElement IExtensionBasedFunctionalElement.GetBaseFunctionalElement() => this;
    }
}
