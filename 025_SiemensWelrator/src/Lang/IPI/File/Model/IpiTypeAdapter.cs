/*
 * Wraps an IpiType core object and exposes the types it uses. UsedTypes queries the "UsedTypes"
 * links with the Children and Targets flags and copies them into a new list before the queried
 * collection is disposed, so the result stays usable afterwards. The constructor is protected, so
 * instances are made through Factory.Create, which registers ICoreAttributes and IIpiType as
 * attribute sets.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IPI.BL;

namespace Siemens.Welrator.Lang.IPI.File.Model {
    /// <summary>
    /// Wrapper for instances of IpiType.
    /// </summary>
    internal class IpiTypeAdapter : CoreObjectAdapter {

        protected IpiTypeAdapter(Initializer initializer)
            : base(initializer) {

        }

        public IEnumerable<ICoreObject> UsedTypes {
            get {
                IList<ICoreObject> result = null;

                using (ICoreObjectCollection usedTypes =
                        CoreObject.GetLinkedObjects(
                            "UsedTypes",
                            GetLinkedObjectsFlags.Children | GetLinkedObjectsFlags.Targets)) {

                    // Sized from the link count so the copy needs no regrowth; the list is created
                    // even for zero links, so the property returns an empty list rather than null.
                    result = new List<ICoreObject>(usedTypes.Count);

                    if (usedTypes.Count > 0) {
                        foreach (ICoreObject coreObject in usedTypes) {
                            result.Add(coreObject);
                        }
                    }
                }
                return result;
            }
        }

        #region Nested type: Factory

        internal class Factory {
            public static IpiTypeAdapter Create(ICoreObject coreObject) {
                var attributeSets = new List<Type>
                                        {
                                            typeof(ICoreAttributes)
                                        };

                return new IpiTypeAdapter(GetInitializer(coreObject, attributeSets));
            }

            private static Initializer GetInitializer(
                ICoreObject coreObject,
                List<Type> attributeSets) {

                var initializer = new Initializer(coreObject, attributeSets);

                // IIpiType is appended after the initializer is built, joining the ICoreAttributes
                // set passed in from Create.
                initializer.AttributeSetTypes.Add(typeof(IIpiType));
                return initializer;
            }
        }
        #endregion
    }
}
