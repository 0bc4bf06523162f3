namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.NameUId.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicApi;
    using Siemens.Welrator.PlcLanguages.BlockLogic.EPCL;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FromEOM;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Merker;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Symbol;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Represents a class that manages data about instances.
    /// </summary>
    public class InstanceOpns : StructuredOpnsClass, ISymbolTInstanceTOpns
    {
        /// <summary>
        /// Gets or sets component responsible for SymbolTInstanceTOpns attribute.
        /// </summary>
        public SymbolTInstanceTOpns SymbolTInstanceT { get; set; }

        /// <summary>
        /// Calculate component responsible for Instance general functionalities.
        /// </summary>
        private ICalculateInterface calculateStrategy = new InstanceLogicV15();

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceOpns"/> class.
        /// </summary>
        public InstanceOpns()
        {
            // Clear gives the default instance empty attributes, items and symbol data, and uses
            // the default InstanceLogicV15 strategy.
            this.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceOpns"/> class.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="structuredItems">The structured items.</param>
        /// <param name="strategy">The strategy.</param>
        public InstanceOpns(InstanceAttributesOpns attributes, List<IOpnsClass> structuredItems, ICalculateInterface strategy)
        {
            this.Attributes = attributes;
            this.StructuredItems = structuredItems;
            this.calculateStrategy = strategy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceOpns"/> class.
        /// </summary>
        /// <param name="calculateStrategy">Calculate component responsible general instance functionalities.</param>
        /// <param name="xmlReader">XmlReader created from DOM description, see the function "ExportToXmlDocument("/code&gt;".</param>
        /// <param name="parentUId">Since this InstanceOpns is exported by the owning component and maybe needed in the later, the uid is transferred through parentUId.</param>
        /// <param name="accessCount">Instance count.</param>
        /// <param name="language">the programming language used in network header.</param>
        public InstanceOpns(ICalculateInterface calculateStrategy, XmlReader xmlReader, string parentUId, int accessCount, ProgrammingLanguage language)
            : this()
        {
            this.calculateStrategy = calculateStrategy;
            this.Language = language;
            // Import runs in the constructor after Clear, so the strategy and language must
            // already be set. accessCount is not used here.
            this.Import(xmlReader, language, parentUId, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceOpns"/> class.
        /// </summary>
        /// <param name="scope">The operand scope.</param>
        /// <param name="component">The variable component to export.</param>
        /// <param name="strategy">Calculate component responsible general instance functionalities.</param>
        /// <param name="language">The programming language.</param>
        internal InstanceOpns(OpnsOperandScope scope, ComponentOpns component, ICalculateInterface strategy, ProgrammingLanguage language)
        {
            this.Attributes = new InstanceAttributesOpns();
            this.SymbolTInstanceT = new SymbolTInstanceTOpns();
            this.SymbolTInstanceT.Attributes = new SymbolTAttributesOpns(scope);
            this.SymbolTInstanceT.IsInstance = true;
            this.SymbolTInstanceT.ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();

            SymbolTInstanceTElementOpns symbolTInstanceTElementOpns = new SymbolTInstanceTElementOpns();
            symbolTInstanceTElementOpns.Component = component;
            symbolTInstanceTElementOpns.IsComponentDefined = true;
            this.SymbolTInstanceT.ComponentAndCommentList.Add(symbolTInstanceTElementOpns);

            this.calculateStrategy = strategy;
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceOpns"/> class.
        /// </summary>
        /// <param name="component">The instance component.</param>
        /// <param name="uid">The unique ID.</param>
        /// <param name="scope">The operand scope.</param>
        /// <param name="strategy">Calculate component responsible general instance functionalities.</param>
        internal InstanceOpns(ComponentOpns component, int uid, OpnsOperandScope scope, ICalculateInterface strategy)
        {
            // StructuredItems is not initialised in this constructor, so this Add relies on the
            // base constructor having created the list.
            this.StructuredItems.Add(component);
            this.Attributes = new InstanceAttributesOpns(scope, uid);
            this.calculateStrategy = strategy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceOpns"/> class.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="uid">The unique Id.</param>
        /// <param name="scope">The operand scope.</param>
        /// <param name="strategy">Calculate component responsible general instance functionalities.</param>
        internal InstanceOpns(AddressOpns address, int uid, OpnsOperandScope scope, ICalculateInterface strategy)
        {
            this.StructuredItems.Add(address);
            this.Attributes = new InstanceAttributesOpns(scope, uid);
            this.calculateStrategy = strategy;
        }

        protected InstanceOpns(InstanceOpns instanceOpns)
            : base(instanceOpns)
        {
            if (instanceOpns == null)
            {
                throw new ArgumentNullException(nameof(instanceOpns));
            }

            this.SymbolTInstanceT = (SymbolTInstanceTOpns)instanceOpns.SymbolTInstanceT?.Clone();
            this.calculateStrategy = instanceOpns.calculateStrategy;
            // Attributes must not be null here, or Clone throws. SymbolTInstanceT alone may be
            // null.
            this.Attributes = (InstanceAttributesOpns)instanceOpns.Attributes.Clone();
            this.Language = instanceOpns.Language;
        }

        public override object Clone()
        {
            return new InstanceOpns(this);
        }

        /// <summary>
        /// Initializes the state of current instance from the given DOM description.
        /// </summary>
        /// <param name="xmlReader">XmlReader created from DOM description, see the function "ExportToXmlDocument("/code&gt;".</param>
        /// <param name="parentUId">Since this InstanceOpns is exported by the owning component and maybe needed in the later, the uid is transferred through parentUId.</param>
        /// <param name="language">the programming language used in network header.</param>
        /// <param name="extraParams">Additional tuple that varies.</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.Unspecified, string parentUId = "", object extraParams = null)
        {
            if (this.calculateStrategy == null)
            {
                throw new BlockLogicException("Instance strategy is null");
            }

            this.Language = language;
            // A null extraParams is passed as the boxed integer 0.
            this.calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams ?? 0);
        }

        /// <summary>
        /// Exports the state of current instance to an XmlWriter which writes to an output stream that contains the graph description.
        /// </summary>
        /// <param name="xmlWriter">Destination XML writer.</param>
        /// <param name="flags">Export flags, e.g 'IncludingBrokenInterConnections'.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (this.calculateStrategy == null)
            {
                throw new BlockLogicException("Instance strategy is null");
            }

            this.calculateStrategy.Export(this, xmlWriter, flags);
        }

        public override bool Equals(object obj, bool isImport)
        {
            InstanceOpns other = obj as InstanceOpns;
            if (other == null)
            {
                return false;
            }

            bool compResult = base.Equals(obj, isImport);

            // A null symbol counts as unequal to a non-null one. When both sides are null, only
            // the base comparison decides.
            if ((this.SymbolTInstanceT == null) && (other.SymbolTInstanceT != null))
            {
                compResult = false;
            }

            if (this.SymbolTInstanceT != null)
            {
                compResult &= this.SymbolTInstanceT.Equals(other.SymbolTInstanceT);
            }

            return compResult;
        }

        public override void Clear()
        {
            this.Attributes = new InstanceAttributesOpns();
            this.Language = ProgrammingLanguage.Unspecified;
            this.StructuredItems = new List<IOpnsClass>();
            this.SymbolTInstanceT = new SymbolTInstanceTOpns();
        }

        /// <summary>
        /// Creates the symbol data from a <see cref="InstanceOpns"/>.
        /// </summary>
        /// <param name="instance">The instance attribute.</param>
        /// <param name="createParams">Context class, that keeps track of information concerning the blockInterface/identTable.</param>
        /// <param name="language">The programming language.</param>
        /// <returns>The symbol data of the <see cref="InstanceOpns"/>.</returns>
        internal static IIdentDataEOM Create(InstanceOpns instance, CreateParameters createParams, ProgrammingLanguage language = ProgrammingLanguage.Unspecified)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            if (createParams == null)
            {
                throw new ArgumentNullException(nameof(createParams));
            }

            OpnsOperandScope scopeBackup = createParams.Scope;
            // The instance's own scope overrides the shared context scope only while its symbol
            // data is created. The original scope is restored afterwards.
            if (instance.SymbolTInstanceT.Attributes.IsScopeDefined && scopeBackup != instance.SymbolTInstanceT.Attributes.Scope)
            {
                createParams.Scope = instance.SymbolTInstanceT.Attributes.Scope;
            }

            IIdentDataEOM symbolData = SymbolTInstanceTOpns.Create(instance.SymbolTInstanceT, createParams, language);

            // Restored so that later items see the caller's scope. An exception thrown in Create
            // skips this line and leaves the override in place.
            createParams.Scope = scopeBackup;

            return symbolData;
        }

        /// <summary>
        /// Fills the instance from a <see cref="CreateDependency"/> object.
        /// </summary>
        /// <param name="dependency">Holds information about the compileUnit.</param>
        /// <param name="symbolData">The symbol data of an instance.</param>
        /// <param name="currentTokenNumber">The token number, which is used for uids of elements or comments.</param>
        /// <param name="commentItems">Key-Value pair, that holds a token number and a comment item.</param>
        /// <param name="dataBlockUid">The UId of the instance data block.</param>
        /// <returns>The instance.</returns>
        internal static InstanceOpns Fill(CreateDependency dependency, IIdentDataEOM symbolData, ref int currentTokenNumber, IDictionary<int, ICommentItemEOM> commentItems, int dataBlockUid = 0)
        {
            // commentItems is not used. The instance is marked as an instance after filling,
            // whatever Fill returned.
            InstanceOpns instance = new InstanceOpns();
            instance.SymbolTInstanceT = SymbolTInstanceTOpns.Fill(dependency, symbolData, ref currentTokenNumber, dataBlockUid);
            instance.SymbolTInstanceT.IsInstance = true;
            return instance;
        }

        public override string ToString()
        {
            // Returns an empty string if SymbolTInstanceT was set to null, for example through the copy
            // constructor.
            return this.SymbolTInstanceT?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Imports the state of current instance from the given DOM description.
        /// </summary>
        /// <param name="sb">StringBuilder to be filled.</param>
        /// <param name="xmlReader">XmlReader created from DOM description, see the function <see cref="StructuredOpnsClass.ExportToXmlDocument(CompileUnitExportFlags)"/>.</param>
        /// <param name="brivobexSupport">ISCLOpennessSupport interface.</param>
        /// <param name="scope">Scope.</param>
        /// <param name="isCallInfoNameDefined">Call Info Not defined.</param>
        /// <param name="parentUId">Parent Uid.</param>
        internal static void ImportBrivobex(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport brivobexSupport, OpnsOperandScope scope, bool isCallInfoNameDefined, string parentUId)
        {
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // only instances with symbol supported by BRIVOBEX
            BRIVOBEXInstanceLogic.ImportBrivobex(sb, xmlReader, brivobexSupport, scope, isCallInfoNameDefined, parentUId);
        }
    }
}
