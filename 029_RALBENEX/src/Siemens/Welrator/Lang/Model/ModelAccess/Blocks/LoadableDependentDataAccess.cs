/*
 * Gives read and write access to the loadable-dependent attributes (PLC family, language level,
 * family key and several binary payloads) of an object reached from a code block. Each static
 * factory builds a two-step chain of providers. The first step goes from the code block, or from a
 * class data object, along the LoadableBinaries relation to a loadable, and that loadable must
 * already exist. The second step goes from that loadable along a target-specific relation (PLC,
 * simulation or VPlc) to the dependent object, which LoadableDependentData.CreateInstance creates
 * if it is absent. ModelAccessImpl wraps the chain and builds the accessor lazily from the
 * resolved dependent object.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.Model.Ports;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.ModelAccess.Blocks
{
    public class LoadableDependentDataAccess : ILoadableDependentDataAccess
    {
        /// <summary>
        /// Fetched once in the constructor. Every interface property reads and writes directly
        /// through this set, and the class keeps no values of its own.
        /// </summary>
        private ILoadableDependentData m_Attr;

        private LoadableDependentDataAccess(ICoreObject dependentLoadableCoreObject)
        {
            if (dependentLoadableCoreObject == null)
            {
                throw new ArgumentNullException("dependentLoadableCoreObject");
            }

            // The object passed in is the dependent object produced by the relation-aware
            // provider, not the code block the factory was given.
            m_Attr = dependentLoadableCoreObject.GetAttributeSet<ILoadableDependentData>();
        }

        #region ILoadableDependentDataAccess Members
        string ILoadableDependentDataAccess.PlcFamily
        {
            get
            {
                return m_Attr.PlcFamily;
            }
            set
            {
                m_Attr.PlcFamily = value;
            }
        }

        int ILoadableDependentDataAccess.LanguageLevel
        {
            get
            {
                return m_Attr.LanguageLevel;
            }
            set
            {
                m_Attr.LanguageLevel = value;
            }
        }

        CoreBlob ILoadableDependentDataAccess.FamilyKey
        {
            get
            {
                return m_Attr.FamilyKey;
            }
            set
            {
                m_Attr.FamilyKey = value;
            }
        }

        CoreBlob ILoadableDependentDataAccess.MC7PlusData
        {
            get
            {
                return m_Attr.MC7PlusData;
            }
            set
            {
                m_Attr.MC7PlusData = value;
            }
        }

        CoreBlob ILoadableDependentDataAccess.OptimizeInfoData
        {
            get
            {
                return m_Attr.OptimizeInfoData;
            }
            set
            {
                m_Attr.OptimizeInfoData = value;
            }
        }

        CoreBlob ILoadableDependentDataAccess.ClosedImmediateData
        {
            get
            {
                return m_Attr.ClosedImmediateData;
            }
            set
            {
                m_Attr.ClosedImmediateData = value;
            }
        }
        #endregion

        #region Instanciation methods

        /// <summary>
        /// Targets the PLC relation. ModelAccess throws if either the loadable or its PLC dependent
        /// object is missing. CreateIfNecessary creates the dependent object but never the loadable
        /// above it, so a code block without a loadable makes InstanceCreationNotAllowed throw
        /// InvalidOperationException.
        /// </summary>
        public static IModelAccess<ILoadableDependentDataAccess> PlcLoadableFromCodeBlock(ICoreObject coreObject)
        {
            return new ModelAccessImpl<ILoadableDependentDataAccess>(
                    new RelationAwareInstanceProvider(
                        CreateCodeBlockToLoadableInstanceProvider(coreObject),
                        LoadablePlusCodeBlockData.ToPLC,
                        LoadableDependentData.CreateInstance
                    ),
                    dependentObj => new LoadableDependentDataAccess(dependentObj));
        }

        /// <summary>
        /// Same chain as the PLC variant, but the last step follows ToSimulation, giving a separate
        /// dependent object for that relation.
        /// </summary>
        public static IModelAccess<ILoadableDependentDataAccess> SimulationLoadableFromCodeBlock(ICoreObject coreObject)
        {
            return new ModelAccessImpl<ILoadableDependentDataAccess>(
                    new RelationAwareInstanceProvider(
                        CreateCodeBlockToLoadableInstanceProvider(coreObject),
                        LoadablePlusCodeBlockData.ToSimulation,
                        LoadableDependentData.CreateInstance
                    ),
                    dependentObj => new LoadableDependentDataAccess(dependentObj));
        }

        /// <summary>
        /// VPlc variant of the same chain; only the relation of the last step differs.
        /// </summary>
        public static IModelAccess<ILoadableDependentDataAccess> VPlcLoadableFromCodeBlock(ICoreObject coreObject)
        {          
            return new ModelAccessImpl<ILoadableDependentDataAccess>(
                    new RelationAwareInstanceProvider(
                        CreateCodeBlockToLoadableInstanceProvider(coreObject),
                        LoadablePlusCodeBlockData.ToVPlc,
                        LoadableDependentData.CreateInstance
                    ),
                    dependentObj => new LoadableDependentDataAccess(dependentObj));
        }

        /// <summary>
        /// This w/k is needed because data array instances contains the ICodeBlockData attributes to deliver the LoadableBinaryData relation.
        /// </summary>
        private static IInstanceProvider CreateCodeBlockToLoadableInstanceProvider(ICoreObject coreObject)
        {
            // Falls back to TypeId.InvalidId when the object has no type, and such an object then
            // takes the code block branch below.
            TypeId typeId = coreObject.GetObjectType()?.Id ?? TypeId.InvalidId;
            // Class data objects are checked for IClassData instead of ICodeBlockData. Both
            // branches follow the same LoadableBinaries relation, and both forbid creating the
            // loadable.
            if(typeId == ClassData.TypeId)
            {
                return new RelationAwareInstanceProvider(
                        AttributeSetAwareInstanceProvider.Implementing<IClassData>(
                            new ExistingInstanceProvider(coreObject)),
                        Parent4LoadableBinaryData.LoadableBinaries,
                        RelationAwareInstanceProvider.InstanceCreationNotAllowed);
            }

            // Any other type, including an untyped object, must carry ICodeBlockData for
            // InstanceExists to report true.
            return new RelationAwareInstanceProvider(
                    AttributeSetAwareInstanceProvider.Implementing<ICodeBlockData>(
                        new ExistingInstanceProvider(coreObject)),
                    Parent4LoadableBinaryData.LoadableBinaries,
                    RelationAwareInstanceProvider.InstanceCreationNotAllowed);
        }
        #endregion
    }
}
