using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.BL;

namespace Siemens.Welrator.Lang.IPI.File.Model {
    /// <summary>
    /// Wrapper for instances of IpiInstance.
    /// </summary>
    internal class IpiInstanceAdapter : CoreObjectAdapter {
        /// <summary>
        /// Instances are built through Factory, which fixes the attribute sets.
        /// </summary>
        internal IpiInstanceAdapter(Initializer initializer)
            : base(initializer) {

        }

        /// <summary>
        /// Returns the instantiated type (ControlEnv resp. DataType).
        /// This method is a replacement for GetIsInstanceOf().ControlEnv or
        /// GetInstances().ControlEnv, as the CoreObject model has been
        /// generalized now (ControlEnv and DataType are now both IpiType, which
        /// means only ControlEnv <-> Project and DataType <-> Project have
        /// instance information).
        /// </summary>
        public ICoreObject InstanciatedType {
            // Returns null when neither relation yields a linked object.
            get {
                // as the (well-known) IsInstanceOf relationship is no longer
                // present in ControlEnv <-> Project (as this defines a
                // container), use the inverse relationship, Instances,
                // on the Project
                var type = GetLinkedObject(IpiInstance.InstancesReverse);

                // for all other projects (ControlEnv <-> IpiProject and
                // DataType <-> IpiProject), use (well-known) IsDerivedFrom
                // relationship
                if (type == null) {
                    // The fallback uses the relation id from IpiType, not the one from
                    // IpiInstance.
                    type = GetLinkedObject(IpiType.IsDerivedFrom);
                }

                return type;
            }
        }

        #region Nested type: Factory

        internal class Factory {
            /// <summary>
            /// Exposes the core and expando attribute sets plus IIpiInstance.
            /// </summary>
            public static IpiInstanceAdapter Create(ICoreObject coreObject) {
                var attributeSets = new List<Type>
                                        {
                                            typeof(ICoreAttributes),
                                            typeof(ICoreExpandoAttributes),
                                        };

                return new IpiInstanceAdapter(GetInitializer(coreObject, attributeSets));
            }

            private static Initializer GetInitializer(
                ICoreObject coreObject,
                List<Type> attributeSets) {

                var initializer = new Initializer(
                    coreObject,attributeSets);

                // IIpiInstance is appended after the shared sets, so the list order is core,
                // expando, then IIpiInstance.
                initializer.AttributeSetTypes.Add(
                    typeof(IIpiInstance));

                return initializer;
            }
        }
        #endregion
    }
}
