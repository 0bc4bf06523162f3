namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

    /// <summary>
    /// Call info used in FUP/KOP.
    /// </summary>
    public partial class CallInfoOpns
    {
        /// <summary>
        /// The default strategy is the LAD/FBD logic; the other constructors replace it.
        /// </summary>
        private ICalculateInterface calculateStrategy = new OtherLanguageCallInfoLogicV15();

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfoOpns"/> class.
        /// </summary>
        public CallInfoOpns()
        {
            this.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfoOpns"/> class.
        /// </summary>
        /// <param name="callInfoAttributesOpns">Call info attributes.</param>
        /// <param name="strategy">Strategy used to import/export.</param>
        /// <param name="language">Programming language of the block containing CallInfo.</param>
        public CallInfoOpns(CallInfoAttributesOpns callInfoAttributesOpns, ICalculateInterface strategy, ProgrammingLanguage language)
            : this()
        {
            this.Attributes = callInfoAttributesOpns;
            this.calculateStrategy = strategy;
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfoOpns"/> class.
        /// </summary>
        /// <param name="callInfoAttributesOpns">Call info attributes.</param>
        /// <param name="instance">Instance information.</param>
        /// <param name="strategy">Strategy used to import/export.</param>
        /// <param name="language">Programming language of the block containing CallInfo.</param>
        public CallInfoOpns(CallInfoAttributesOpns callInfoAttributesOpns, InstanceOpns instance, ICalculateInterface strategy, ProgrammingLanguage language)
            : this(callInfoAttributesOpns, strategy, language)
        {
            this.IsInstanceDefined = true;
            this.Instance = instance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfoOpns"/> class.
        /// </summary>
        /// <param name="callInfoAttributesOpns">Call info attributes.</param>
        /// <param name="structuredItems">List of elements.</param>
        /// <param name="strategy">Strategy used to import/export.</param>
        /// <param name="language">Programming language of the block containing CallInfo.</param>
        public CallInfoOpns(CallInfoAttributesOpns callInfoAttributesOpns, List<IOpnsClass> structuredItems, ICalculateInterface strategy, ProgrammingLanguage language)
              : this()
        {
            this.Attributes = callInfoAttributesOpns;
            this.StructuredItems = structuredItems;
            this.calculateStrategy = strategy;
            this.Language = language;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="CallInfoOpns"/> class.
        /// </summary>
        /// <param name="strategy">Strategy used to import/export.</param>
        /// <param name="xmlReader">Xml reader.</param>
        /// <param name="language">Block language.</param>
        /// <param name="parentUId">UID of parent.</param>
        /// <param name="extraParams">Extra parameters.</param>
        public CallInfoOpns(
            ICalculateInterface strategy,
            XmlReader xmlReader,
            ProgrammingLanguage language = ProgrammingLanguage.ANY,
            string parentUId = "",
            object extraParams = null)
            : this()
        {
            // Clear has just created a new instance, so this only sets its language before import.
            if (this.Instance != null)
            {
                this.Instance.Language = language;
            }

            this.calculateStrategy = strategy;
            this.StructuredItems = new List<IOpnsClass>();
            this.Attributes = new CallInfoAttributesOpns();
            // Language is set again after Import because Import may read into an instance created
            // before the language was known.
            this.Import(xmlReader, language, parentUId, extraParams);
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfoOpns"/> class.
        /// </summary>
        /// <param name="opns">Instance used for the copy constructor.</param>
        public CallInfoOpns(CallInfoOpns opns)
            : this()
        {
            if (opns == null)
            {
                throw new System.ArgumentNullException("opns");
            }

            if (opns.BlockNumberIntegerAttribute != null)
            {
                // The copy does not carry the defined flags of the block number, token, comments
                // or parameters; only IsInstanceDefined is copied.
                this.BlockNumberIntegerAttribute = new AttributeTagHandlerOpns<ushort>(opns.BlockNumberIntegerAttribute);
            }

            this.IsInstanceDefined = opns.IsInstanceDefined;
            this.Instance = (InstanceOpns)opns.Instance?.Clone();

            if (opns.Attributes != null)
            {
                this.Attributes = (IOpnsAttribute)opns.Attributes.Clone();
            }

            if (opns.StructuredItems != null)
            {
                this.StructuredItems = opns.StructuredItems.Select(item => (IOpnsClass)item.Clone()).ToList();
            }

            // The strategy is shared, not cloned, between the copy and the original.
            this.calculateStrategy = opns.calculateStrategy;
            this.Language = opns.Language;
        }

        /// <summary>
        /// Imports object from XML.
        /// </summary>
        /// <param name="xmlReader">Stream from where the import is made.</param>
        /// <param name="language">Block language.</param>
        /// <param name="parentUId">Parent UID.</param>
        /// <param name="extraParams">Extra parameters.</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.ANY, string parentUId = "", object extraParams = null)
        {
            if (this.calculateStrategy == null)
            {
                throw new BlockLogicException("CallInfo strategy is null");
            }

            this.Language = language;
            // A missing extraParams is passed as 0 so strategies always get a value.
            this.calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams ?? 0);
        }

        /// <summary>
        /// Exports object to XML.
        /// </summary>
        /// <param name="xmlWriter">Stream where the export is made.</param>
        /// <param name="flags">Flags for network part export.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (this.calculateStrategy == null)
            {
                throw new BlockLogicException("CallInfo strategy is null");
            }

            this.calculateStrategy.Export(this, xmlWriter, flags);
        }
    }
}
