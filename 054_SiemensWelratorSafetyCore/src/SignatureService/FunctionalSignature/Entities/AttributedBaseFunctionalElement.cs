using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProgramStructure;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.IdentManager;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Base class of functional elements with a connection to a source element. IDataAccess
    /// can be resolved via the connected source element.
    /// </summary>
    abstract class AttributedBaseFunctionalElement<TSource> : BaseFunctionalElement, IAttributedFunctionalElement<TSource>, IIdentOwner
        where TSource : class, ISourceElement  
    {
        /// <summary>
        /// Get the specific type name: e.g. the DB name or the FOM-type in case of program gates.
        /// </summary>
        protected abstract string GetTypeSpecificationName(TSource sourceData);

        /// <summary>
        /// Source data retrieved from FOM / XFDD.
        /// </summary>
        public TSource SourceData
        {
            get;
            private set;
        }

        protected override uint DataType
        {
            // This throws while SourceData is null.
            get { return SourceData.CommonSrcType; }
        }

        protected AttributedBaseFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }

        /// <summary>
        /// Initializes the FE and retrieves it's SourceData. If no element 
        /// is supplied as a source protected initialization needs to be performed by subclasses.
        /// </summary>
        public void InitializeFromSource(FunctionalElementType feType, SignatureValidity validSignatures, TSource sourceData)
        {
            // 1. Initialize from source
            base.Initialize(feType, validSignatures, string.Empty);
            // With null sourceData, SourceData stays null and the name stays empty. Since the
            // setter is private, DataType, the ident members and GetIdentDataAccess would then
            // throw, and AccessKey would be null.
            if (sourceData != null)
            {
                SetData(sourceData);
            }
            // This runs after SetData, so overrides already see SourceData, the base name and the
            // Identifier.
            OnInitialize();
        }

        private void SetData(TSource sourceData)
        {
            // This must be assigned before the next lines, which read SourceData.
            SourceData = sourceData;
            // Don't use base.Initialize(...) here because SourceData is
            // not null (already set a few lines earlier).
            m_BaseName = GetTypeSpecificationName(sourceData);
            // Parent name, gate type and position, e.g. parent "Main", gate "AND", position 3
            // gives "Main_AND_3". ParentElement and PositionID must already be set.
            Identifier = GetFElementUniqueName(sourceData);
            IsNegated = SourceData.IsNegated;
        }

        protected virtual void OnInitialize()
        { }

        /// <summary>
        /// Returns a this FEs name unique throughout the program, based on the program wide unique name of the parent block
        /// Used to create the name of the functional elements in Signature of FErrorROW
        /// </summary>
        protected string GetFProgramWideUniqueName(string baseName)
        {
            // The parent block's program-wide name is combined with baseName, so the result does
            // not depend on the element's position.
            return IdentNameFormatter.GetFProgramWideUniqueName(ParentElement.Name, baseName);
        }

        /// <summary>
        /// Returns the FEs name unique inside the program based on the position of this element within the program.
        /// Used to create the name of the functional elements in Signature of ConnectorROW
        /// </summary>
        protected string GetFElementUniqueName(TSource sourceData)
        {
            return string.Format("{0}_{1}_{2}", ParentElement.Name, sourceData.GateType, PositionID);
        }

        /// <summary>
        /// Used to remember the original mapping of the code elements to the functional elements
        /// </summary>
        public override object AccessKey
        {
            // Code elements are mapped back by their source object, not by name.
            get { return SourceData; }
        }

        bool IIdentOwner.HasIdent
        {
            get { return this.SourceData.HasIdent; }
        }

        IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get { return this.SourceData.IdentDataAccess; }
        }

        /// <summary>
        /// Every IAttributedFunctionalElement needs to override that method in order to retrieve the correct 
        /// IIdentDataAccess object based on their ParentBlock.
        /// Under normal situations (like when calculating the hash with the framework provider), that method is,
        /// called when resolving the Type specific name
        /// </summary>
        public virtual IIdentDataAccess GetIdentDataAccess()
        {
            // Callers should check HasIdent first. Without an ident this throws instead of
            // returning null.
            if (this.SourceData.HasIdent)
                return this.SourceData.IdentDataAccess;

            throw new FunctionalSignatureCalculationException(string.Format("AttributedFunctionalElement {0} has no IdentDataAccess. Please ask HasIdentDataAccess before.", Name));
        }

        public ISourceElement SourceElement
        {
            get { return (ISourceElement)SourceData; }
        }
    }
}
