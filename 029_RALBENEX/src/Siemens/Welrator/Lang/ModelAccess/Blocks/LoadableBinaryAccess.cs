/*
 * Wraps one loadable binary core object, which may be null, and exposes three compiler result
 * values from its IGeneralBlockResultData attribute set: compile time, download time and library
 * conformance. Instances come only from the two static factories. The second factory finds the
 * binary by following the LoadableBinaries relation of a parent object. Each property looks the
 * attribute set up again instead of caching it. HasBinary decides whether a getter falls back to a
 * default and whether a setter throws.
 */
using System;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    /// <summary>
    /// Data access implementation for LoadableBinary object attributes
    /// </summary>
    [System.Obsolete("Duplicated layer for data access. Please use appropriate existing interface")]
    public class LoadableBinaryAccess : ILoadableBinaryAccess
    {

        /// <summary>
        /// May be null; a null object means there is no binary, and it is the only state in which
        /// HasBinary is false.
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        private LoadableBinaryAccess(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        /// <summary>
        /// Factory method
        /// </summary>
        public static ILoadableBinaryAccess FromLoadableBinaryObject(ICoreObject loadableCoreObject)
        {
            // No null check here, so a null object is accepted; it yields an access whose getters
            // return defaults and whose setters throw.
            return new LoadableBinaryAccess(loadableCoreObject);
        }

        /// <summary>
        /// Factory method based on a 'parent object' (which is expected to have a Parent4LoadableBinaryData reference)
        /// </summary>
        public static ILoadableBinaryAccess FromLoadableBinaryObjectParent(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                // Only the parent is checked; a parent without any binary is not an error.
                throw new ArgumentNullException("coreObject");
            }

            // The linked collection is read through the droplet manager and disposed by the using
            // block once the first element is taken. If the parent has no binaries, FirstOrDefault
            // yields null and the result reports HasBinary as false. Cast throws if a linked
            // element is not an ICoreObject.
            using (var binaries = coreObject.GetLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries, GetLinkedObjectsFlags.GetLinkedObjectsFromDropletManager))
            {
                return FromLoadableBinaryObject(binaries.Cast<ICoreObject>().FirstOrDefault());
            }
        }

        public bool HasBinary
        {
            get { return m_CoreObject != null; }
        }

        /// <summary>
        /// Date of compilation
        /// </summary>
        [System.Obsolete("Please use IIECPLObject.TimeStamps.CompileTime instead")]
        public DateTime CompileTime
        {
            get
            {
                if (!HasBinary)
                {
                    // Zero ticks marked as UTC stands in for a missing compile time when there is
                    // no binary; DownloadTime returns the same value.
                    return new DateTime(0, DateTimeKind.Utc);
                }
                else
                {
                    // The attribute set is fetched by type on every call and cast directly, so the
                    // binary object is expected to carry IGeneralBlockResultData.
                    var attr = (IGeneralBlockResultData)
                        m_CoreObject.GetAttributeSet(typeof(IGeneralBlockResultData));
                    return attr.CompileTime;
                }
            }
            set
            {
                if (!HasBinary)
                {
                    // Writing without a binary is an error and the value is not silently dropped,
                    // whereas reading falls back to a default.
                    throw new InvalidOperationException("Cannot set the compile time w/o a valid loadable binary CoreObject.");
                }
                var attr = (IGeneralBlockResultData)
                    m_CoreObject.GetAttributeSet(typeof(IGeneralBlockResultData));
                attr.CompileTime = value;
            }
        }


        /// <summary>
        /// Date of online download
        /// </summary>
        [System.Obsolete("Please use IIECPLObject.TimeStamps.DownloadTime instead")]
        public DateTime DownloadTime
        {
            get
            {
                if (!HasBinary)
                {
                    return new DateTime(0, DateTimeKind.Utc);
                }
                else
                {
                    var attr = (IGeneralBlockResultData)
                        m_CoreObject.GetAttributeSet(typeof(IGeneralBlockResultData));
                    return attr.DownloadTime;
                }
            }
            set
            {
                if (!HasBinary)
                {
                    throw new InvalidOperationException("Cannot set the download time w/o a valid loadable binary CoreObject.");
                }
                var attr = (IGeneralBlockResultData)
                    m_CoreObject.GetAttributeSet(typeof(IGeneralBlockResultData));
                attr.DownloadTime = value;
            }
        }


        /// <summary>
        /// When using compiler's mc7p binary generation (aka. Opsig) this value will be
        /// 0 for a warning free compile w.r.t to the expected library usage.
        /// A value > 0 indicates that some library is used in an unexpected way.
        /// </summary>
        public int LibraryConformance
        {
            get
            {
                if (!HasBinary)
                {
                    // Zero, the warning-free value, is reported when there is no binary.
                    return 0;
                }
                else
                {
                    var attr = (IGeneralBlockResultData)
                        m_CoreObject.GetAttributeSet(typeof(IGeneralBlockResultData));
                    return attr.LibraryConformance;
                }
            }
            set
            {
                if (!HasBinary)
                {
                    throw new InvalidOperationException("Cannot set the library conformance w/o a valid loadable binary CoreObject.");
                }
                var attr = (IGeneralBlockResultData)
                    m_CoreObject.GetAttributeSet(typeof(IGeneralBlockResultData));
                attr.LibraryConformance = value;
            }
        }
    }
}
