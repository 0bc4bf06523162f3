using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices.CommonTypeSystem;

namespace Siemens.Welrator.Lang.IPI.Synchronizer.Extensions {
    public static class StructureItemExtension {
        /// <summary>
        /// Returns true if the given <paramref name="coreObject"/> is of model type <see cref="StructureRoot"/>
        /// </summary>
        /// <param name="coreObject">the <see cref="ICoreObject"/></param>
        /// <returns>
        /// true if the given <paramref name="coreObject"/> is of model type <see cref="StructureRoot"/>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// parameter <paramref name="coreObject"/> is null</exception>
        [Obsolete("Uses model type StructureRoot")]
        public static Boolean IsStructureRoot(this ICoreObject coreObject) {
            if (coreObject == null) {
                throw new ArgumentNullException("coreObject");
            }

            // Only the model type is checked; an object derived from StructureRoot also counts.
            return coreObject.GetObjectType().IsTypeOf(typeof(StructureRoot));
        }
    }
}
