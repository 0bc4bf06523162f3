/*
 * Shared base for parts that store interface values as a dictionary from path to Value. The
 * dictionary is loaded lazily from storage on first access, edited by subclasses, and written back
 * on flush. A counter tracks the number of values and how many of them are constants; it is
 * refreshed from the part data on read and written back on flush. Flush either hands the part to
 * the storage writer when MergeXML is set or serializes the values into an XML blob itself, and
 * both paths update the declaration's UsesConstants state. SetLoadedData lets the reader replace
 * the values and, when undo handling is on, report the differences through OnUndoRedo.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.Internal.Storage.VersionElements;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions
{
    internal abstract class ValuesExtensionPartBase : XmlExtensionPart
    {
        /// <summary>
        /// XML namespace of the Values element that StoreValues writes.
        /// </summary>
        private const string s_ValueNameSpace = "http://schemas.siemens.com/Simatic/ES/11/BlockInterface/Values/V11_01.xsd";

        /// <summary>
        /// MemberCount holds the number of stored values, and AtMemberCount the number of constants
        /// among them.
        /// </summary>
        protected InterfaceCounter m_Counter;

        /// <summary>
        /// Values of a part outside the root are loaded as inherited.
        /// </summary>
        internal bool LoadConstantsAsInherited => !InsideRoot;

        protected ValuesExtensionPartBase(IStorageManager manager, ICoreObject valuesPart, InterfacePartKind kind = InterfacePartKind.Constants)
            : base(manager, valuesPart, kind)
        {
            // Starts from the counter saved with the part data.
            m_Counter = PartData.Counter;
        }

        protected ValuesExtensionPartBase(IXmlPartRoot root, InterfacePartKind kind = InterfacePartKind.Constants)
            : this(root, false, kind)
        {
            // Starts with an empty dictionary, so Load does not read from storage unless forced.
            Values = new PEDictionary<string, Value>();
        }

        protected ValuesExtensionPartBase(IXmlPartRoot root, bool storeAsExpando, InterfacePartKind kind = InterfacePartKind.Constants)
            : base(root, kind, storeAsExpando)
        {
        }

        protected IValuePartManager ValueService => StorageManager.ValuePartManager;

        public override int Count => ValueDict.Count;

        /// <summary>
        /// Each access loads the values first when none are cached; the Values property bypasses
        /// this.
        /// </summary>
        protected IDictionary<string, Value> ValueDict
        {
            get
            {
                Load();
                return Values;
            }
        }

        public IDictionary<string, Value> Values { get; protected set; }

        /// <summary>
        /// Receives data read from storage. Null data becomes an empty dictionary, and the constant
        /// count is narrowed to ushort.
        /// </summary>
        internal void SetLoadedData(PEDictionary<string, Value> newData, int constantCount, short undoVersion = 0)
        {
            UndoHistoryVersion = undoVersion;

            IDictionary<string, Value> oldValues = Values;
            Values = newData ?? new PEDictionary<string, Value>();
            m_Counter.MemberCount = (uint)Values.Count;
            m_Counter.AtMemberCount = (ushort)constantCount;

            if (HandleUndo)
            {
                // The raw newData is passed, so null data is reported against the previous values
                // as null.
                OnUndoRedo(oldValues, newData);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "newValueDict"), SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "oldValueDict")]
        protected virtual void OnUndoRedo(IDictionary<string, Value> oldValueDict, IDictionary<string, Value> newValueDict)
        {
            //can be overwritten
        }

        protected override void DoFlush()
        {
            // Merge mode stores the values through the storage writer, which returns the constant
            // count. It skips the blob and the counter write-back below.
            if (MergeXML)
            {
                VersionElementWorkflowHandler.Instance.UpdatePartVersionized(this);

                m_Counter.AtMemberCount = (ushort) StorageInOut.StoreValues(this);
                UpdateUsesConstantsState();
                return;
            }

            // Blob mode writes the Values element itself and commits it as the part's payload.
            var blob = new CoreXmlBlob();
            using (XmlTextWriter writer = blob.GetXmlWriter())
            {
                int atMemberCount = StoreValues(writer);
                m_Counter.AtMemberCount = (ushort)atMemberCount;
            }
            VersionElementWorkflowHandler.Instance.UpdateValuePartVersionized(this);
            UpdateUsesConstantsState();

            //commit xml to object framework
            Payload = blob;

            // The counter is copied back to the part data before the base flush completes.
            PartData.Counter = m_Counter;
            base.DoFlush();
        }

        /// <summary>
        /// Sets the UsesConstants flag from whether any constants are counted. Only a change of the
        /// flag writes the compile state into the version data, taken from the root part or else
        /// found from the part's core object.
        /// </summary>
        private void UpdateUsesConstantsState()
        {
            var declaration = StorageManager.Declaration;
            bool newState = m_Counter.AtMemberCount != 0;
            bool state = ((IDeclarationBuilder)declaration).Has(InterfaceState.UsesConstants);
            if (newState != state)
            {
                ((IDeclarationBuilder)declaration).Set(InterfaceState.UsesConstants, newState);

                //set state to storage
                var versionData = StorageRootPart?.VersionData ?? InterfaceModelHelper.GetRootData(PartCoreObject);
                versionData.State = ((Declaration)declaration).CompileState;
            }
        }

        /// <summary>
        /// Compiled only in DEBUG builds; validates the blob against the storage schema and wraps
        /// any failure with the declaration's name.
        /// </summary>
        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        private void ValidateWrittenXml(CoreXmlBlob blob)
        {
            try
            {
                var validator = SchemaValidatorFactory.GetStorageValidator(StorageVersion.V11_01);
                validator.Validate(blob.GetStream(BlobMode.Restricted));
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error occured while writing " + Declaration.Name, ex);
            }
        }

        /// <summary>
        /// Returns null when the path has no value.
        /// </summary>
        public Value GetValue(string valuePath)
        {
            Value value;
            ValueDict.TryGetValue(valuePath, out value);
            return value;
        }

        /// <summary>
        /// gets all values from the extensionPart as a dictionary (which is not editable)
        /// stores the dictionary pathPrefix and its values in input parameter values
        /// </summary>
        /// <param name="values"></param>
        /// <param name="pathPrefix"> a structure will be added to the dictionary keys where the member is located in</param>
        public void GetAllValuesFromPart(ref IDictionary<string, Value> values, string pathPrefix)
        {
            // A null dictionary is created, sized to this part's values. Existing keys are
            // overwritten; for example, prefix P and path K give key PK.
            if (values == null)
            {
                values = new PEDictionary<string, Value>(ValueDict.Count);
            }
            foreach (var constant in ValueDict)
            {
                var resultPath = pathPrefix + constant.Key;
                values[resultPath] = constant.Value;
            }
        }

        /// <summary>
        /// The non-short-circuit | evaluates both operands; reading happens when nothing is cached
        /// or when force is set.
        /// </summary>
        public override void Load(bool force = false)
        {
            if (Values == null | force)
            {
                Read(StorageInOut);
            }
        }

        /// <summary>
        /// Clearing Values makes the next ValueDict access read from storage again, and resetting
        /// the dirty flag keeps unsaved edits from being flushed.
        /// </summary>
        protected void ReloadFromStorage()
        {
            Values = null;
            ResetDirtyFlag();
        }

        /// <summary>
        /// The reader fills the values through this part, and then the counter is taken from the
        /// part data when there is one.
        /// </summary>
        public override void Read(IStorageReader reader)
        {
            reader.ReadValues(this);

            if (PartData != null) //null in unit tests
            {
                m_Counter = PartData.Counter;
            }
        }

        /// <summary>
        /// Both subclasses report this base type.
        /// </summary>
        public override Type GetExtensionPartType()
        {
            return typeof(ValuesExtensionPartBase);
        }

        /// <summary>
        /// Writes each value with its path inside one Values element and returns how many are
        /// ConstantValue instances; DoFlush stores that count as AtMemberCount.
        /// </summary>
        private int StoreValues(XmlWriter writer)
        {
            writer.WriteStartElement("Values", s_ValueNameSpace);
            //+++saving should not trigger usage-count invalidation+++
            int constantCount = 0;
            foreach (var pair in ValueDict)
            {
                string path = pair.Key;
                Value value = pair.Value;
                value.ToXml(writer, path);
                if (value is ConstantValue)
                    ++constantCount;
            }
            writer.WriteEndElement();

            return constantCount;
        }
    }
}
