/*
 * Wraps the standard side of a switchable failsafe object. IsValidCached asks the injected
 * classifier on every read and is true only when the classifier returns InDomain for the core
 * object.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class StdOfSwitchableFObject : FailsafeObjectBase, IBareFObject
    {
        public StdOfSwitchableFObject(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier) : base(coreObject, failsafeObjectFactory)
        {
            // A null classifier is rejected here, because IsValidCached calls it without checking.
            m_Classifier = classifier ?? throw new ArgumentNullException("classifier");
        }
        public bool IsValidCached { get { return m_Classifier.IsInDomain(CoreObject) == ClassifierResult.InDomain; } }

        readonly IClassifier m_Classifier;
    }
}
