using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.BL;


namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>
    /// This factory is used by the corelinks manager dlc to create the call owner and call inverse.
    /// </summary>
    internal class CoreObjectAdapterFactory : ICoreObjectAdapterFactory
    {
        /// <summary>
        /// Create the adapter for a already created core object.
        /// </summary>
        /// <param name="coreObject">This core object is given to the created adapter.</param>
        /// <returns>The created core object adapter based on its type.</returns>
        public ICoreObjectAdapter Create(ICoreObject coreObject)
        {
            // Every adapter gets the core attribute set; GetInitializer adds the type-specific
            // set.
            var attributeSetTypes = new List<Type>() { typeof(ICoreAttributes), };

            return new CoreObjectAdapter(GetInitializer(coreObject, attributeSetTypes));
        }

        /// <summary>
        /// Create the Initializer for the used Core Object.
        /// </summary>
        /// <param name="coreObject">This core object is given to the created adapter.</param>
        /// <param name="attributeSets">This type list is given to the created adapter.</param>
        /// <returns>The Initializer for core object adapter based on its type.</returns>
        private static CoreObjectAdapter.Initializer GetInitializer(ICoreObject coreObject, List<Type> attributeSets)
        {
            var initializer = new CoreObjectAdapter.Initializer(coreObject, attributeSets);

            var objectTypeId = coreObject.GetObjectType().Id;
            // Only target instances and target types are supported; any other object type makes
            // Create throw InvalidOperationException.
            if (objectTypeId == IpiTargetInstance.TypeId)
            {
                initializer.AttributeSetTypes.Add(typeof (IIpiTargetInstance));
            }
            else if (objectTypeId == IpiTargetType.TypeId)
            {
                initializer.AttributeSetTypes.Add(typeof (IIpiTargetType));
            }
            else
            {
                throw new InvalidOperationException(@"unknown core object type id");
            }

            return initializer;
        }
    }
}
