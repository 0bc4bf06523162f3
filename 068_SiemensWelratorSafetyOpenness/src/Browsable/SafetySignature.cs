/*
 * Exposes one safety signature as a browsable property container with two properties, the
 * signature value and the signature type. It is built either over a block or over a CPU; only the
 * matching field is set and the other stays null. OnGetPropertyAdapter picks the block path for
 * BlockOfflineSignature and the CPU path for every other type. Each adapter request builds a new
 * adapter and, for the value property, a new signature extractor over the stored block or CPU.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Openness.PropertyAdapter;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    internal class SafetySignature : BaseOpennessPropertyContainer
    {
        private readonly IFBlock m_Block;
        private readonly IFCpu m_FCpu;
        private readonly SafetySignatureType m_SafetySignatureType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignature"/> class (offline block signature).
        /// </summary>
        public SafetySignature(IBrowsable parent, IWorkingContext workingContext, IFBlock block,
                               SafetySignatureType safetySignatureType) : base(parent, workingContext, GetSupportedProperties())
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));
            m_SafetySignatureType = safetySignatureType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignature"/> class (offline signature).
        /// </summary>
        public SafetySignature(IBrowsable parent, IWorkingContext workingContext, IFCpu plc,
                               SafetySignatureType safetySignatureType) : base(parent, workingContext, GetSupportedProperties())
        {
            m_FCpu = plc ?? throw new ArgumentNullException(nameof(plc));
            m_SafetySignatureType = safetySignatureType;
        }

        /// <summary>
        /// Lists the two property names handed to the base container as supported; both adapter
        /// paths below answer exactly these two names.
        /// </summary>
        private static IEnumerable<string> GetSupportedProperties()
        {
            yield return OpennessConstants.PropertyName_SafetySignatureValue;
            yield return OpennessConstants.PropertyName_SafetySignatureType;
        }

        protected override IPropertyAdapter OnGetPropertyAdapter(string propertyAdapterName)
        {
            IPropertyAdapter adapter = null;

            // Only the signature type decides which stored object is used, so the block
            // constructor must be paired with BlockOfflineSignature and the CPU constructor with
            // one of the four other types.
            if (m_SafetySignatureType == SafetySignatureType.BlockOfflineSignature)
            {
                adapter = GetBlockAdapter(propertyAdapterName, adapter);
            }
            else
            {
                adapter = GetPlcAdapter(propertyAdapterName, adapter);
            }

            return adapter;
        }

        /// <summary>
        /// The adapter argument comes in as null from OnGetPropertyAdapter and is returned
        /// unchanged for any name other than the two supported ones.
        /// </summary>
        private IPropertyAdapter GetPlcAdapter(string propertyAdapterName, IPropertyAdapter adapter)
        {
            switch (propertyAdapterName)
            {
                case OpennessConstants.PropertyName_SafetySignatureValue:
                    // The extractor is created only when the value property is requested, so
                    // asking for the type property alone never touches the CPU.
                    ISafetyProgramSignatureExtractor safetyProgramSignatureExtractor = new SafetyProgramSignatureExtractor(m_FCpu);
                    adapter = new SafetySignatureValue(this, m_SafetySignatureType, safetyProgramSignatureExtractor);
                    break;

                case OpennessConstants.PropertyName_SafetySignatureType:
                    adapter = new SafetySignatureTypeAdapter(this, m_SafetySignatureType);
                    break;
            }

            return adapter;
        }

        /// <summary>
        /// Mirrors GetPlcAdapter, except that the value adapter gets an extractor over the stored
        /// block instead of the CPU.
        /// </summary>
        private IPropertyAdapter GetBlockAdapter(string propertyAdapterName, IPropertyAdapter adapter)
        {
            switch (propertyAdapterName)
            {
                case OpennessConstants.PropertyName_SafetySignatureValue:
                    IBlockSignatureExtractor safetyBlockSignatureExtractor = new BlockSignatureExtractor(m_Block);
                    adapter = new SafetySignatureValue(this, m_SafetySignatureType, safetyBlockSignatureExtractor);
                    break;

                case OpennessConstants.PropertyName_SafetySignatureType:
                    adapter = new SafetySignatureTypeAdapter(this, m_SafetySignatureType);
                    break;
            }

            return adapter;
        }
    }
}
