using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Base {

    /// <summary>
    /// Base Data Link Class for the Base module.
    /// </summary>
    internal class BaseModel : AbstractDlc, IBaseModel {

        #region constructors and destructors

        /// <summary>
        /// Private so the class is not created directly with new; instances come from whatever
        /// builds data link classes through AbstractDlc.
        /// </summary>
        private BaseModel() { }

        #endregion

        #region overrides

        /// <summary>
        /// the post attach
        /// </summary>
        protected override void OnPostAttach() { }

        #endregion

        #region public

        /// <summary>
        /// Gets the cpu.
        /// </summary>
        /// <param name="coreObject">  The safety object.  </param>
        /// <returns>
        /// The <see cref="IFCpu"/>.
        /// </returns>
        public IFCpu GetFCpu(ICoreObject coreObject) {
            // Wraps the core object's target, not the object itself, so the result follows
            // GetTarget and not the object passed in.
            return FailsafeObjectFactory.Create<IFCpu>(coreObject.GetTarget());
        }

        /// <summary>
        /// Unblobs the given core blob.
        /// </summary>
        /// <param name="coreBlob"> 
        ///  The core blob.  
        /// </param>
        /// <returns>
        /// Blob as byte array.
        /// </returns>
        public byte[] Unblob(CoreBlob coreBlob) {
            return coreBlob.ReadToArray();
        }

        /// <summary>
        /// Converts a byte array to a core blob.
        /// </summary>
        /// <param name="bytes">   The bytes.  </param>
        /// <returns>
        /// A <see cref="CoreBlob"/>.
        /// </returns>
        public CoreBlob Blob(byte[] bytes) {
            return new CoreBlob(bytes);
        }

        /// <summary>
        /// Determines whether [has linked object].
        /// </summary>
        /// <param name="source">       The source.      </param>
        /// <param name="target">       The target.      </param>
        /// <param name="relation"> 
        /// The relation.  
        /// </param>
        /// <returns>
        /// true if [has linked object], otherwise false.
        /// </returns>
        public bool HasLinkedObject(IFObject source, IFObject target, RelationId relation) {
            // Null on both sides compares equal, so a null source with a null target returns true,
            // and so does a source with no link for this relation when target is null.
            return source?.ExtractEncapsulatedCoreObject()?.GetLinkedObject(relation) == target?.ExtractEncapsulatedCoreObject();
        }

        /// <summary>
        /// Sets the linked object.
        /// </summary>
        /// <param name="source">     The source.    </param>
        /// <param name="relationId">    The relationId.   </param>
        /// <param name="target">     The target.    </param>
        public void SetLinkedObject(ICoreObject source, RelationId relationId, IFObject target) {
            // Existing links are dropped first, so the relation ends up with at most the one
            // target added below; a null target just clears it.
            if (source != null) {
                source.RemoveLinks(relationId);
            }

            // No link is added without a source; a null target leaves the relation empty after the
            // removal above.
            if (target != null && source != null) {
                source.AddLink(relationId, target.ExtractEncapsulatedCoreObject());
            }
        }

        /// <summary>
        /// Sets the linked object.
        /// </summary>
        /// <param name="sourceAttributeSet">      The sourceAttributeSet.     </param>
        /// <param name="relation">                      The relation.                     </param>
        /// <param name="target">                 The target.                </param>
        public void SetLinkedObject(IGenericAttributeSet sourceAttributeSet, string relation, IFObject target) {
            // A null target stores null in the attribute, which clears the relation rather than
            // skipping the write.
            ICoreObject targetCoreObject = null;
            if (target != null) {
                targetCoreObject = target.ExtractEncapsulatedCoreObject();
            }

            // With a null attribute set nothing is written, and the call does not fail.
            if (sourceAttributeSet != null) {
                sourceAttributeSet.SetAttribute(relation, targetCoreObject);
            }
        }

        /// <summary>
        /// Tries the get Iinked object.
        /// </summary>
        /// <typeparam name="T">   The 1st type parameter.  </typeparam>
        /// <param name="source">       The source.      </param>
        /// <param name="relationId">    The relationId.   </param>
        /// <param name="target">       The target.      </param>
        /// <returns>
        /// true if it succeeds, false if it fails.
        /// </returns>
        public bool TryGetLinkedObject<T>(ICoreObject source, RelationId relationId, out T target) where T : class, IFObject {
            // Target is always assigned before any check, so the out value is null whenever this
            // returns false.
            target = default(T);
            ICoreObject coreObject = source?.GetLinkedObject(relationId);
            if (coreObject != null) {
                // The TryCreate result is ignored; success is judged by target being non-null
                // below.
                FailsafeObjectFactory.TryCreate<T>(coreObject, out target);
            }

            return target != null;
        }

        /// <summary>
        /// Tries the get Iinked object.
        /// </summary>
        /// <typeparam name="T">   The 1st type parameter.  </typeparam>
        /// <param name="sourceAttributeSet">      The sourceAttributeSet.     </param>
        /// <param name="relation">      The relationId.     </param>
        /// <param name="target">       The target.      </param>
        /// <returns>
        /// true if it succeeds, false if it fails.
        /// </returns>
        public bool TryGetLinkedObject<T>(IGenericAttributeSet sourceAttributeSet, string relation, out T target) where T : class, IFObject {
            target = default(T);
            ICoreObject coreObject = sourceAttributeSet?.GetAttribute(relation) as ICoreObject;
            // Invalid objects and TRef objects count as no link, so a stale or reference entry in
            // the attribute gives false and a null target.
            return coreObject != null && coreObject.IsValid && !coreObject.IsTRef && FailsafeObjectFactory.TryCreate<T>(coreObject, out target);
        }

        /// <summary>
        /// Determines whether [has linked object] [the specified core object].
        /// </summary>
        /// <typeparam name="T">   The 1st type parameter.  </typeparam>
        /// <param name="source">       The source.      </param>
        /// <param name="relationId">    The relationId.   </param>
        /// <returns>
        /// true if [has linked object] [the specified core object], otherwise false.
        /// </returns>
        public bool HasLinkedObject<T>(ICoreObject source, RelationId relationId) where T : class, IOfflineBlockBase {
            bool retVal = false;
            ICoreObject coreObject = source?.GetLinkedObject(relationId);
            // Returns true only when the linked block exists, is not a TRef, converts to T and
            // reports a block extension; a linked block without an extension gives false.
            if (coreObject != null && !coreObject.IsTRef && FailsafeObjectFactory.TryCreate<T>(coreObject, out T fOfflineBlock)) {
                retVal = fOfflineBlock.HasBlockExtension;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the linked block.
        /// </summary>
        /// <typeparam name="T">   The 1st type parameter.  </typeparam>
        /// <typeparam name="U">   The 2nd type parameter.  </typeparam>
        /// <param name="source">       The source.      </param>
        /// <param name="relationId">    The relationId.   </param>
        /// <returns>
        /// The linked block.
        /// </returns>
        public T GetLinkedBlock<T, U>(ICoreObject source, RelationId relationId) where T : class, IFBlockExtension where U : class, IFBlock {
            ICoreObject coreObject = source?.GetLinkedObject(relationId);
            // The link is converted to the outer block type U first; the extension T is then taken
            // from it, so a link U cannot wrap yields null.
            if (coreObject != null && !coreObject.IsTRef && FailsafeObjectFactory.TryCreate<U>(coreObject, out U outerBlock)) {
                return outerBlock.GetFBlockExtension<T>();
            }

            return null;
        }

        /// <summary>
        /// Gets the first Attribut of the given type.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        /// The first IAttributeSet of the given type.
        /// </returns>
        public IAttributeSet AttributeSet(ICoreObject source, Type type) {
            if (source == null) {
                return null;
            }

            // The true flag is passed through to GetAttributeSet; null comes back only for a null
            // source here.
            return source.GetAttributeSet(type, true);
        }

        /// <summary>
        /// Removes the links.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="relation">The relation.</param>
        public void RemoveLinks(IFObject source, RelationId relation) {
            (source?.ExtractEncapsulatedCoreObject())?.RemoveLinks(relation);
        }

        /// <summary>
        /// Determines whether linked.
        /// </summary>
        /// <param name="source">      The source.     </param>
        /// <param name="target">      The target.     </param>
        /// <param name="relation">    The relation.   </param>
        /// <returns>
        /// true if linked, false if not.
        /// </returns>
        public bool IsLinked(IFObject source, IFObject target, RelationId relation) {
            // Same comparison as HasLinkedObject, so two nulls, or a missing link with a null
            // target, count as linked.
            return source?.ExtractEncapsulatedCoreObject()?.GetLinkedObject(relation) == target?.ExtractEncapsulatedCoreObject();
        }

        /// <summary>
        /// Sets a link.
        /// </summary>
        /// <param name="source">      The source.     </param>
        /// <param name="target">      The target.     </param>
        /// <param name="relation">    The relation.   </param>
        public void SetLink(IFObject source, IFObject target, RelationId relation) {
            // Links are cleared whenever the source exists, even when the target is null or has no
            // core object, leaving the relation empty.
            ICoreObject coreSource = source?.ExtractEncapsulatedCoreObject();
            if (coreSource != null) {
                coreSource.RemoveLinks(relation);
            }

            ICoreObject coreTarget = target?.ExtractEncapsulatedCoreObject();
            if (coreTarget != null && coreSource != null) {
                coreSource.AddLink(relation, coreTarget);
            }
        }

        /// <summary>
        /// A ICoreObject extension method that tries to get the linked object.
        /// </summary>
        /// <param name="source">        The source.       </param>
        /// <param name="relation">      The relation.     </param>
        /// <param name="targets">   [out] The targets.    </param>
        /// <returns>
        /// true if it succeeds, false if it fails.
        /// </returns>
        public bool TryGetLinkedbjects(ICoreObject source, RelationId relation, out IList<ICoreObject> targets) {
            // Targets is never null, even for a null source, so callers can enumerate it without a
            // check.
            targets = new List<ICoreObject>();
            // The linked-object collection is disposed after copying; only the copied ICoreObject
            // entries leave this method.
            using (var coreObjects = source?.GetLinkedObjects(relation)) {
                if (coreObjects != null) {
                    // Entries that are not ICoreObject are skipped silently and are not counted
                    // toward the result.
                    foreach (var coreObject in coreObjects.OfType<ICoreObject>()) {
                        targets.Add(coreObject);
                    }
                }
                // True only when at least one core object was found.
                return targets != null && targets.Count > 0;
            }
        }

        #endregion
    }
}
