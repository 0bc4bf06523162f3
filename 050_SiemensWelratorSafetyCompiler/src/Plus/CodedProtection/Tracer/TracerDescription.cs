/*
 * Collects, for one tracer, at most one entry per TracerExpectationType plus a single Vke
 * b-signature for the tracer constant calculations to read. Each entry keeps the uncoded id, the
 * coded value id * 0x7B35 + signature, and the signature itself. Adding a type twice or a second
 * Vke signature throws InvalidOperationException, and so does reading a type that was never added.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    internal class TracerDescription : ITracerDescription
    {
        private readonly Dictionary<TracerExpectationType, TracerItem> m_TracerIdTypeMap;

        public TracerDescription()
        {
            m_TracerIdTypeMap = new Dictionary<TracerExpectationType, TracerItem>();
        }

        public void AddTracerValue(TracerExpectationType tracerType, long tracerId, IBSignature tracerBSignature)
        {
            // Example: id 4 with signature 9 is stored as 4 * 0x7B35 + 9. A duplicate type throws
            // before the store, so the first entry stays in place.
            long value = tracerId * 0x7B35 + tracerBSignature.BSignatureValue;
            if (m_TracerIdTypeMap.ContainsKey(tracerType))
            {
                throw new InvalidOperationException(string.Format("The tracer value for tracer type {0} has already been stored!", tracerType));
            }
            m_TracerIdTypeMap[tracerType] = new TracerItem(tracerId, value, tracerBSignature);
        }

        public void AddVkeBSignature(IBSignature vkeSignature)
        {
            if (VkeBSignature != null)
            {
                throw new InvalidOperationException("A vke b-signature has already been stored!");
            }

            VkeBSignature = vkeSignature;
        }
        
        /// <summary>
        /// Stays null until AddVkeBSignature runs, so K1 and K4 need that call first.
        /// </summary>
        public IBSignature VkeBSignature { get; private set; }

        public long GetCodedTracerValue(TracerExpectationType tracerExpectationType)
        {
            ValidateTracerMap(tracerExpectationType);
            return m_TracerIdTypeMap[tracerExpectationType].TracerValue;
        }

        public long GetUncodedTracerId(TracerExpectationType tracerExpectationType)
        {
            ValidateTracerMap(tracerExpectationType);
            return m_TracerIdTypeMap[tracerExpectationType].TracerId;
        }

        public IBSignature GetTracerBSignature(TracerExpectationType tracerExpectationType)
        {
            ValidateTracerMap(tracerExpectationType);
            return m_TracerIdTypeMap[tracerExpectationType].BSignature;
        }

        /// <summary>
        /// A shared guard for the three getters that turns a missing type into an
        /// InvalidOperationException naming it, instead of the dictionary's KeyNotFoundException.
        /// </summary>
        private void ValidateTracerMap(TracerExpectationType tracerExpectationType)
        {
            if (!m_TracerIdTypeMap.ContainsKey(tracerExpectationType))
            {
                throw new InvalidOperationException(string.Format("No tracer value for tracer type {0} added!", tracerExpectationType));
            }
        }

        /// <summary>
        /// An immutable record of one stored entry; its properties are set only in the constructor.
        /// </summary>
        private class TracerItem
        {
            public TracerItem(long tracerId, long tracerValue, IBSignature bSignature)
            {
                TracerId = tracerId;
                TracerValue = tracerValue;
                BSignature = bSignature;
            }

            public long TracerId { get; }
            public long TracerValue { get; }
            public IBSignature BSignature { get; }
        }
    }
}
