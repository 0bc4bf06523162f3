/*
 * Represents a global constant known only by its name, with an optional core object that must be a
 * reference or deleted. It reports no type and no value, an undefined type for TypeAndBitsize and
 * UnknownCst as its validity. When a core object was given, it is exposed as the storage object.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants
{
    internal class ImConstantUsingName : IIMConstant
    {
        private IImType m_TypeAndBitsize = null;

        private ICoreObject m_ConstantCoreObject;

        private ImConstantUsingName(string name, ICoreObject constantCoreObject)
        {
            // A null core object is accepted; a non-null one must be a reference or deleted,
            // otherwise ArgumentException is thrown.
            if (constantCoreObject != null && !constantCoreObject.IsTRef && !constantCoreObject.IsDeleted)
            {
                throw new ArgumentException("The parameter must be Deleted or a TRef of a global constant", "constantCoreObject");
            }
            Name = name;
            m_ConstantCoreObject = constantCoreObject;
        }
        public static IIMConstant Create(string name, ICoreObject tRef)
        {
            return new ImConstantUsingName(name, tRef);
        }

        #region IIMConstant Members

        public string Name { get; }

        public string Comment { get; }

        public IIMConstantDatatype Type
        {
            get
            {
                return null;
            }
        }

        public IImType TypeAndBitsize
        {
            get
            {
                // Created on first read and cached in m_TypeAndBitsize, so later reads return the
                // same instance.
                return m_TypeAndBitsize ?? (m_TypeAndBitsize = ImTypeFactory.CreateUndefType());
            }
        }
       
        public string Value
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region ISPLConstant Members

        public IdentStates IsConstantValid()
        {
            // A constant known only by name cannot be resolved, so the result is UnknownCst
            // regardless of state.
            return IdentStates.UnknownCst;
        }

        #endregion

        #region ISPLObject Members

        public IExternalObject StorageObject
        {
            get
            {
                // Without a core object there is nothing to wrap, so null is returned.
                if (m_ConstantCoreObject != null)
                {
                    return new ExternalObjectUsingObjectFrame(m_ConstantCoreObject);
                }
                else
                {
                    return null;
                }
            }
        }

        public object Tag { get; }

        #endregion

    }
}
