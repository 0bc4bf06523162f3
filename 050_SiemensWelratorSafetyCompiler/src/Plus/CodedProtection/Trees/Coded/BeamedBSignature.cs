/*
 * Stands in for another block-signature parameter's value so that it can be referred to before
 * that value is assigned. Each property reads the target's current value on every access instead
 * of keeping it. While the target has no value, every access throws FCodedProtectionException. A
 * later reassignment of the target is therefore seen by the next read.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    [System.Diagnostics.DebuggerDisplay("{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(this)}")]
    class BeamedBSignature :
        IToBeIgnoredBSignatureValue
    {
        private readonly IBSignatureParameter m_Target;

        internal BeamedBSignature(IBSignatureParameter target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            m_Target = target;
        }

        public IEnumerable<IBSignature> BSignatures
        {
            get { return GetValue().BSignatures; }
        }

        public bool IsConstant
        {
            get { return GetValue().IsConstant; }
        }

        public IEnumerable<IQualifierIdentifier> Qualifier
        {
            get { return GetValue().Qualifier; }
        }

        /// <summary>
        /// Checked on every call, so reading any property too early fails with the target's name in
        /// the message.
        /// </summary>
        private IBSignatureValue GetValue()
        {
            if (!m_Target.HasValue)
            {
                throw new FCodedProtectionException("Beaming impossible. The target " + m_Target.Name + " is not yet assigned.");
            }
            return m_Target.Value;
        }
    }
}
