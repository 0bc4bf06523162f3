/*
 * Treats user data types, offline or online, as the domain and reports for each whether it is
 * failsafe-compliant. HasProperty looks only at the core object's type. GetValueCore wraps the
 * object through the failsafe factory to read the compliance flag.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class FailsafeCompliantDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        internal FailsafeCompliantDomainProperty([ValidatedNotNull] IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// A null subject gives NotInDomain here. Through the base GetValue, however, null is
        /// rejected earlier with ArgumentNullException.
        /// </summary>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            if (subject != null)
            {
                if (subject.IsTypeOf(typeof(UserTypeData)) || subject.IsTypeOf(typeof(OnlineUserTypeData)))
                {
                    return ClassifierResult.InDomain;
                }
            }
            return ClassifierResult.NotInDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");

            return IsFCompliantUdt(subject);
        }

        /// <summary>
        /// The return value of TryCreate is not read; a null out value counts as not compliant. So
        /// an object the factory cannot wrap gives false instead of throwing.
        /// </summary>
        private bool IsFCompliantUdt(ICoreObject coreObject)
        {
            IFObject fCompliantUdt;
            m_FailsafeObjectFactory.TryCreate(coreObject, out fCompliantUdt);
            if (fCompliantUdt == null)
                return false;
            return fCompliantUdt.IsFailsafeCompliant;
        }
    }
}
