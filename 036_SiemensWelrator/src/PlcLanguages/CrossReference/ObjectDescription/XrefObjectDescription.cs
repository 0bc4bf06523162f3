using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription
{
    /// <summary>
    /// Describes one object found by a cross-reference search: its type, the object itself, and
    /// optionally a member path, index information or a numeric reference id.
    /// </summary>
    public class XrefObjectDescription
    {
        /// <summary>
        /// Provides the type of the referenced object.
        /// </summary>
        public XRefObjectType ObjectType { get; protected set; }

        /// <summary>
        /// Provides the interface to the referenced object.
        /// </summary>
        public ICoreObject CoreObject { get; set; }

        /// <summary>
        /// Path to the member that is referenced or null when nothing is referenced.
        /// </summary>
        public ArrayOfUInt MemberIdPath { get; }

        /// <summary>
        /// Index- and/or symbol information which is used in this reference
        /// </summary>
        public XRefIndexInformation IndexInformation { get; protected set; }

        /// <summary>
        /// Identifies whether this instance provides index/symbol information.
        /// </summary>
        public bool HasIndexInformation()
        {
            // True when either index/symbol data or reference data is present; this check takes
            // precedence over the variable-index check in ToString.
            return IecplXRefSupportUtil.HasIndexInformation(IndexInformation)
                || IecplXRefSupportUtil.HasReferenceInformation(IndexInformation);
        }

        public bool HasVariableIndexInformation()
        {
            return IecplXRefSupportUtil.HasVariableIndexInformation(IndexInformation);
        }

        /// <summary>
        /// Any integer number that definitely describes the referenced data, but not the memeberlocation relative to the object.
        /// </summary>
        public int? RefId { get; protected set; }

        private readonly ICoreObject m_Target;

        /// <summary>
        /// Returns the CoreObject's target or the target set specified by the constructor.
        /// </summary>
        public ICoreObject Target
        {
            get
            {
                object result;
                // A target passed to the constructor wins; otherwise it is resolved from
                // CoreObject on every read, so CoreObject must be non-null in that case.
                if (m_Target == null)
                {
                    result = CoreObject.GetTarget();
                }
                else
                {
                    result = m_Target;
                }
                return (ICoreObject)result;
            }
        }

        /// <summary>
        /// Constructs a new XrefObjectDescription instance for the given parameters.
        /// </summary>
        public XrefObjectDescription(XRefObjectType objType, ICoreObject coreObject)
        {
            ObjectType = objType;
            CoreObject = coreObject;
        }

        /// <summary>
        /// Constructs a new XrefObjectDescription instance for the given parameters.
        /// </summary>
        public XrefObjectDescription(XRefObjectType objType, ICoreObject target, ICoreObject coreObject)
        {
            ObjectType = objType;
            CoreObject = coreObject;
            // Only this constructor sets the explicit target; every other constructor, including
            // the copy constructor, leaves it null so Target falls back to CoreObject.
            m_Target = target;
        }

        /// <summary>
        /// Constructs a new XrefObjectDescription instance for the given parameters.
        /// </summary>
        public XrefObjectDescription(XRefObjectType objType, ICoreObject coreObject, ArrayOfUInt memberIdPath)
            : this(objType, coreObject)
        {
            MemberIdPath = memberIdPath;
        }

        /// <summary>
        /// Constructs a new XrefObjectDescription instance for the given parameters.
        /// </summary>
        public XrefObjectDescription(XRefObjectType objType, ICoreObject coreObject, ArrayOfUInt memberIdPath, XRefIndexInformation indexInformation)
            : this(objType, coreObject, memberIdPath)
        {
            // The index information is copied, so later changes to the caller's instance do not
            // affect this description.
            IndexInformation = new XRefIndexInformation(indexInformation);
        }

        /// <summary>
        /// Constructs a new XrefObjectDescription instance for the given parameters.
        /// </summary>
        public XrefObjectDescription(XRefObjectType objType, ICoreObject coreObject, int refId)
            : this(objType, coreObject)
        {
            // RefId stays null unless this constructor is used.
            RefId = new int?(refId);
        }

        /// <summary>
        /// A copy constructor
        /// </summary>
        public XrefObjectDescription(XrefObjectDescription origSrcObj)
        {
            if (origSrcObj == null)
            {
                throw new ArgumentNullException("origSrcObj");
            }
            ObjectType = origSrcObj.ObjectType;
            CoreObject = origSrcObj.CoreObject;
            // IndexInformation is shared with the source here, unlike the four-argument
            // constructor, which copies it; the explicit target is not carried over.
            IndexInformation = origSrcObj.IndexInformation;
            if (origSrcObj.MemberIdPath != null)
            {
                // The member path is copied element by element, so the copy and the source never
                // share one path; a null path stays null.
                MemberIdPath = new ArrayOfUInt(origSrcObj.MemberIdPath.ToArray());
            }
            RefId = origSrcObj.RefId;
        }

        public override string ToString()
        {
            string text = null;
            // Only one suffix is appended: variable index information is reported only when no
            // index or reference information exists.
            if (HasIndexInformation())
            {
                text = " - has index information";
            }
            else
            {
                if (HasVariableIndexInformation())
                {
                    text = " - has variable index information";
                }
            }
            // Throws when CoreObject is null, because its name and id are read unconditionally.
            return string.Format("{0} - {1} - {2}{3}",
                this.CoreObject.GetName(),
                this.ObjectType,
                this.CoreObject.Id,
                text);
        }

        /// <summary>
        /// Returns null rather than throwing when the object's type is not supported for
        /// cross-references, so callers must check the result.
        /// </summary>
        public static XrefObjectDescription Create(ICoreObject coreObject)
        {
            XRefObjectType supportedXRefObjectType = (XRefObjectType)IecplXRefSupportUtil.GetSupportedXRefObjectType(coreObject);
            if (supportedXRefObjectType == XRefObjectType.Unspecified)
            {
                return null;
            }
            return new XrefObjectDescription(supportedXRefObjectType, coreObject);
        }
    }
}
