using System;
using System.Collections;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Data;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    #region ---- Document info block ----

    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class TransformationEventData
    {
        /// <summary>
        /// Creates a new instance of the class 'TransformationEventData' using a newly created
        /// instance of the default instance variant.
        /// The variant is selected by the type of the given context.
        /// </summary>
        /// <param name="context">The creation context.</param>
        /// <returns>The created instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        /// Creates a new instance of the class 'TransformationEventData' using a newly created
        /// instance of the default instance variant.
        /// The variant is selected by the type of the given context.
        /// </summary>
        /// <param name="context">The creation context.</param>
        /// <param name="parent">The parent in { CoreObject2IdentContainer } for the created instance.</param>
        /// <returns>The created instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Creates a new instance of the class 'TransformationEventData' using a newly created
        /// instance of the default instance variant with the given creation parameters.
        /// The variant is selected by the type of the given context.
        /// </summary>
        /// <param name="context">The creation context.</param>
        /// <param name="parent">The parent in { CoreObject2IdentContainer } for the created instance.</param>
        /// <param name="createParams">The creation parameters.</param>
        /// <returns>The created instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates multiple instances of the class 'TransformationEventData' using newly created
        /// instances of the default instance variant.
        /// The variant is selected by the type of the given context.
        /// </summary>
        /// <param name="context">The creation context.</param>
        /// <param name="parent">The parent in { CoreObject2IdentContainer } for the created instance(s).</param>
        /// <param name="count">The number of instances to be created.</param>
        /// <returns>The created instances.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates multiple instances of the class 'TransformationEventData' using newly created
        /// instances of the default instance variant with the given creation parameters.
        /// The variant is selected by the type of the given context.
        /// </summary>
        /// <param name="context">The creation context.</param>
        /// <param name="parent">The parent in { CoreObject2IdentContainer } for the created instance(s).</param>
        /// <param name="count">The number of instances to be created.</param>
        /// <param name="createParams">The creation parameters.</param>
        /// <returns>The created instances.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        #region ---- Token information ----

        /// <summary>
        /// Provides the type id of the class 'TransformationEventData'.
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232379);

        /// <summary>
        /// Provides the relation id of 'Handler'.
        /// </summary>
        public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);

        /// <summary>
        /// Provides the relation id of 'Children'.
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        /// Provides the relation id of 'Comment'.
        /// </summary>
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);

        /// <summary>
        /// Provides the relation id of 'CoreObject2IdentContainer'.
        /// </summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

        /// <summary>
        /// Provides the relation id of 'DerivesTo'.
        /// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

        /// <summary>
        /// Provides the relation id of 'Environment'.
        /// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);

        /// <summary>
        /// Provides the relation id of 'InverseConsumer'.
        /// </summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);

        /// <summary>
        /// Provides the relation id of 'InverseEntry'.
        /// </summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);

        /// <summary>
        /// Provides the relation id of 'InverseInterfaceItems'.
        /// </summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);

        /// <summary>
        /// Provides the relation id of 'InverseProvider'.
        /// </summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);

        /// <summary>
        /// Provides the relation id of 'InverseReferences'.
        /// </summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);

        /// <summary>
        /// Provides the relation id of 'InverseResourceAllocatorObjects'.
        /// </summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);

        /// <summary>
        /// Provides the relation id of 'InvisiblePartInverse'.
        /// </summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

        /// <summary>
        /// Provides the relation id of 'IsDerivedFrom'.
        /// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

        /// <summary>
        /// Provides the relation id of 'IsInstanceOf'.
        /// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

        /// <summary>
        /// Provides the relation id of 'IsTypeOf'.
        /// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
        /// Provides the relation id of 'Parent'.
        /// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

        /// <summary>
        /// Provides the relation id of 'PartInverse'.
        /// </summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);

        /// <summary>
        /// Provides the relation id of 'RelatedPackage'.
        /// </summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);

        /// <summary>
        /// Provides the relation id of 'ScopedLinkMaintainer'.
        /// </summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);

        /// <summary>
        /// Provides the relation id of 'SourceDocument'.
        /// </summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

        /// <summary>
        /// Provides the relation id of 'TRefParent'.
        /// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

        /// <summary>
        /// Provides the relation id of 'Target'.
        /// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);

        /// <summary>
        /// Provides the relation id of 'TextualReferences'.
        /// </summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

        /// <summary>
        /// Provides the relation id of 'UDTInstSupervisionContainer'.
        /// </summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);

        /// <summary>
        /// Provides the relation id of 'VisiblePartInverse'.
        /// </summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

        /// <summary>
        /// Provides the relation id of 'TransformationEventParent'.
        /// </summary>
        public static readonly RelationId TransformationEventParent = GeneratedCodeHelper.CreateRelationId(2236513);
        #endregion

        #region ---- CoreType Info ----

        /// <summary>
        /// Gets the full name of the type to which this interface belongs.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.TransformationEventData";

        #endregion

        #region ---- ITypeInfo ----

        /// <summary>
        /// Helper class grouping typesafe relation ids 'in direction'.
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// Provides the relation id of 'RelatedObject'.
            /// </summary>
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);

            /// <summary>
            /// Provides the relation id of 'InterfaceItems'.
            /// </summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

            /// <summary>
            /// Provides the relation id of 'HandledEvent'.
            /// </summary>
            public static readonly RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);

            /// <summary>
            /// Provides the relation id of 'Consumer'.
            /// </summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);

            /// <summary>
            /// Provides the relation id of 'InverseScopedLinkMaintainer'.
            /// </summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);

            /// <summary>
            /// Provides the relation id of 'Provider'.
            /// </summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);

            /// <summary>
            /// Provides the relation id of 'Entry'.
            /// </summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);

            /// <summary>
            /// Provides the relation id of 'InvisibleParts'.
            /// </summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);

            /// <summary>
            /// Provides the relation id of 'Parts'.
            /// </summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);

            /// <summary>
            /// Provides the relation id of 'VisibleParts'.
            /// </summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

            /// <summary>
            /// Provides the relation id of 'Children'.
            /// </summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

            /// <summary>
            /// Provides the relation id of 'DerivesTo'.
            /// </summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

            /// <summary>
            /// Provides the relation id of 'IsDerivedFrom'.
            /// </summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

            /// <summary>
            /// Provides the relation id of 'IsInstanceOf'.
            /// </summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

            /// <summary>
            /// Provides the relation id of 'IsTypeOf'.
            /// </summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

            /// <summary>
            /// Provides the relation id of 'Parent'.
            /// </summary>
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

            /// <summary>
            /// Provides the relation id of 'TRefParent'.
            /// </summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

            /// <summary>
            /// Provides the relation id of 'TextualReferences'.
            /// </summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

            /// <summary>
            /// Provides the relation id of 'InverseTarget'.
            /// </summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);

            /// <summary>
            /// Provides the relation id of 'InverseComment'.
            /// </summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

            /// <summary>
            /// Provides the relation id of 'References'.
            /// </summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);

            /// <summary>
            /// Provides the relation id of 'ResourceAllocatorObjects'.
            /// </summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);

            /// <summary>
            /// Provides the relation id of 'TransformationEvents'.
            /// </summary>
            public static readonly RelationId TransformationEvents = GeneratedCodeHelper.CreateRelationId(2236514);

            /// <summary>
            /// Provides the relation id of 'DocumentHandleDataToCoreObject'.
            /// </summary>
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);

            /// <summary>
            /// Provides the relation id of 'IdentContainerInverse'.
            /// </summary>
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);

            /// <summary>
            /// Provides the relation id of 'ParentObject'.
            /// </summary>
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
        #endregion
    }
    #endregion

    #region ---- Type definitions ----

    #region OBStarttime
    /// <summary>
    /// Class StructOBStarttime
    /// </summary>
    [Serializable]
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public struct OBStarttime : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<OBStarttime>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<OBStarttime>, IComparable<OBStarttime>
    {
        private int m_Day;
        private int m_Hour;
        private int m_Minute;
        private int m_Month;
        private int m_Year;

        /// <summary>
        /// Initializes a new instance of the <see cref="OBStarttime"/> class.
        /// </summary>
        /// <param name="paramDay">The param day.</param>
        /// <param name="paramHour">The param hour.</param>
        /// <param name="paramMinute">The param minute.</param>
        /// <param name="paramMonth">The param month.</param>
        /// <param name="paramYear">The param year.</param>
        public OBStarttime(int paramDay, int paramHour, int paramMinute, int paramMonth, int paramYear)
        {
            m_Day = paramDay;
            m_Hour = paramHour;
            m_Minute = paramMinute;
            m_Month = paramMonth;
            m_Year = paramYear;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="OBStarttime" /> class.
        ///  Constructor for deserialization.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination.</param>
        public OBStarttime(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            m_Day = (int)info.GetValue("0", typeof(int));
            m_Hour = (int)info.GetValue("1", typeof(int));
            m_Minute = (int)info.GetValue("2", typeof(int));
            m_Month = (int)info.GetValue("3", typeof(int));
            m_Year = (int)info.GetValue("4", typeof(int));
        }

        int IStructureData.ElementCount { get { return 5; } }

        void IStructureData.GetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            data[0] = m_Day;
            data[1] = m_Hour;
            data[2] = m_Minute;
            data[3] = m_Month;
            data[4] = m_Year;
        }

        void IStructureData.SetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data[0] != null)
            {
                m_Day = (int)data[0];
            }
            if (data[1] != null)
            {
                m_Hour = (int)data[1];
            }
            if (data[2] != null)
            {
                m_Minute = (int)data[2];
            }
            if (data[3] != null)
            {
                m_Month = (int)data[3];
            }
            if (data[4] != null)
            {
                m_Year = (int)data[4];
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("0", (m_Day));
            info.AddValue("1", (m_Hour));
            info.AddValue("2", (m_Minute));
            info.AddValue("3", (m_Month));
            info.AddValue("4", (m_Year));
        }

        IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2252802));
        }

        object ICopyOnModifySupport.Clone()
        {
            return (this as ICopyOnModifySupport<OBStarttime>).Clone();
        }

        OBStarttime ICopyOnModifySupport<OBStarttime>.Clone()
        {
            return this;
        }

        void ICopyOnModifySupport.RemoveFromMemory()
        {
        }

        /// <summary>
        /// Compares the instance to another object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>Zero if the instance is equal to the object, &lt; 0 if the instance is less than the object, &gt; 0 if the instance is greater then the object.</returns>
        public int CompareTo(object obj)
        {
            int result = default(int);
            if (obj == null)
            {
                result = 1;
            }
            else
            {
                var other = (OBStarttime)obj;
                result = CompareTo(other);
            }

            return result;
        }

        /// <summary>
        /// Compares the instance to another OBStarttime struct.
        /// </summary>
        /// <param name="other">The other struct.</param>
        /// <returns>Zero if the instance is equal to the object, &lt; 0 if the instance is less than the object, &gt; 0 if the instance is greater then the object.</returns>
        public int CompareTo(OBStarttime other)
        {
            int result = default(int);
            if (result == 0)
            {
                result = Comparer.Default.Compare(m_Day, other.m_Day);
            }
            if (result == 0)
            {
                result = Comparer.Default.Compare(m_Hour, other.m_Hour);
            }
            if (result == 0)
            {
                result = Comparer.Default.Compare(m_Minute, other.m_Minute);
            }
            if (result == 0)
            {
                result = Comparer.Default.Compare(m_Month, other.m_Month);
            }
            if (result == 0)
            {
                result = Comparer.Default.Compare(m_Year, other.m_Year);
            }

            return result;
        }

        int IManagedMemoryInfo.GetEstimatedSize()
        {
            return 20;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="OBStarttime" />.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="OBStarttime" />; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType () != this.GetType ())
            {
                return false;
            }
            return Equals((OBStarttime)obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="OBStarttime" /> is equal to the current <see cref="OBStarttime" />.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="OBStarttime" />; otherwise, false.
        /// </returns>
        public bool Equals(OBStarttime obj)
        {
            return
                    GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStructureMembers(true
                        , m_Day, obj.m_Day)
                        , m_Hour, obj.m_Hour)
                        , m_Minute, obj.m_Minute)
                        , m_Month, obj.m_Month)
                        , m_Year, obj.m_Year)
                ;
        }

        /// <summary>
        /// Serves as a hash function for a structure instance.
        /// </summary>
        /// <returns>
        /// A hash code for the current structure instance.
        /// </returns>
        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode += m_Day.GetHashCode();
            hashCode += m_Hour.GetHashCode();
            hashCode += m_Minute.GetHashCode();
            hashCode += m_Month.GetHashCode();
            hashCode += m_Year.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Gets or sets the day.
        /// </summary>
        /// <value>
        /// The day.
        /// </value>
        public int Day
        {
            get { return this.m_Day; }
            set { this.m_Day = value; }
        }

        /// <summary>
        /// Gets or sets the hour.
        /// </summary>
        /// <value>
        /// The hour.
        /// </value>
        public int Hour
        {
            get { return this.m_Hour; }
            set { this.m_Hour = value; }
        }

        /// <summary>
        /// Gets or sets the minute.
        /// </summary>
        /// <value>
        /// The minute.
        /// </value>
        public int Minute
        {
            get { return this.m_Minute; }
            set { this.m_Minute = value; }
        }

        /// <summary>
        /// Gets or sets the month.
        /// </summary>
        /// <value>
        /// The month.
        /// </value>
        public int Month
        {
            get { return this.m_Month; }
            set { this.m_Month = value; }
        }

        /// <summary>
        /// Gets or sets the year.
        /// </summary>
        /// <value>
        /// The year.
        /// </value>
        public int Year
        {
            get { return this.m_Year; }
            set { this.m_Year = value; }
        }

    }
#endregion
#region PLVersion
    /// <summary>
    /// Class StructPLVersion
    /// </summary>
    [Serializable]
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public struct PLVersion : IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<PLVersion>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<PLVersion>, IComparable<PLVersion>
    {
        private ProgrammingLanguage m_Language;
        private string m_Version;

        /// <summary>
        /// Initializes a new instance of the <see cref="PLVersion"/> class.
        /// </summary>
        /// <param name="paramLanguage">The param language.</param>
        /// <param name="paramVersion">The param version.</param>
        public PLVersion(ProgrammingLanguage paramLanguage, string paramVersion)
        {
            m_Language = paramLanguage;
            if (paramVersion != null && paramVersion.Length > 128)
            {
                throw new ArgumentOutOfRangeException("paramVersion", paramVersion);
            }
            m_Version = NormalizationHelper.Normalize(paramVersion);
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="PLVersion" /> class.
        ///  Constructor for deserialization.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination.</param>
        public PLVersion(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            m_Language = (ProgrammingLanguage)info.GetValue("0", typeof(ProgrammingLanguage));
            m_Version = (string)info.GetValue("1", typeof(string));
        }

        int IStructureData.ElementCount { get { return 2; } }

        void IStructureData.GetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            data[0] = m_Language;
            data[1] = m_Version;
        }

        void IStructureData.SetData(object[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data[0] != null)
            {
                m_Language = (ProgrammingLanguage)data[0];
            }
            if (data[1] != null)
            {
                m_Version = (string)data[1];
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("0", (m_Language));
            info.AddValue("1", (m_Version));
        }

        IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            return (meta as IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2252801));
        }

        object ICopyOnModifySupport.Clone()
        {
            return (this as ICopyOnModifySupport<PLVersion>).Clone();
        }

        PLVersion ICopyOnModifySupport<PLVersion>.Clone()
        {
            return this;
        }

        void ICopyOnModifySupport.RemoveFromMemory()
        {
        }

        /// <summary>
        /// Compares the instance to another object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>Zero if the instance is equal to the object, &lt; 0 if the instance is less than the object, &gt; 0 if the instance is greater then the object.</returns>
        public int CompareTo(object obj)
        {
            int result = default(int);
            if (obj == null)
            {
                result = 1;
            }
            else
            {
                var other = (PLVersion)obj;
                result = CompareTo(other);
            }

            return result;
        }

        /// <summary>
        /// Compares the instance to another PLVersion struct.
        /// </summary>
        /// <param name="other">The other struct.</param>
        /// <returns>Zero if the instance is equal to the object, &lt; 0 if the instance is less than the object, &gt; 0 if the instance is greater then the object.</returns>
        public int CompareTo(PLVersion other)
        {
            int result = default(int);
            if (result == 0)
            {
                result = Comparer.Default.Compare(m_Language, other.m_Language);
            }
            result = GeneratedCodeHelper.CompareStrings(result, m_Version, other.m_Version);

            return result;
        }

        int IManagedMemoryInfo.GetEstimatedSize()
        {
            return GeneratedCodeHelper.AlignedSize(4)
                        + (IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(m_Version));
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="PLVersion" />.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="PLVersion" />; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType () != this.GetType ())
            {
                return false;
            }
            return Equals((PLVersion)obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="PLVersion" /> is equal to the current <see cref="PLVersion" />.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="PLVersion" />; otherwise, false.
        /// </returns>
        public bool Equals(PLVersion obj)
        {
            return
                    GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(true
                        , m_Language, obj.m_Language)
                        , m_Version, obj.m_Version)
                ;
        }

        /// <summary>
        /// Serves as a hash function for a structure instance.
        /// </summary>
        /// <returns>
        /// A hash code for the current structure instance.
        /// </returns>
        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode += m_Language.GetHashCode();
            if (m_Version != null)
            {
                hashCode += m_Version.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public ProgrammingLanguage Language
        {
            get { return this.m_Language; }
            set { this.m_Language = value; }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            get { return this.m_Version; }
            set
            {
                if (value != null && value.Length > 128)
                {
                    throw new ArgumentOutOfRangeException("value", "Version");
                }
                m_Version = NormalizationHelper.Normalize(value);
            }
        }

    }
#endregion
    #endregion
}
