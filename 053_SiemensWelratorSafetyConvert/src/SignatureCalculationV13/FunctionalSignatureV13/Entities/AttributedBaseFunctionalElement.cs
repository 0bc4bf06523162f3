/*
 * Builds a functional element from a typed source element and exposes that source through the
 * element's data type, access key and ident members. InitializeFromSource runs base
 * initialization, then copies the source's naming and negation data, then calls the OnInitialize
 * hook. Members that read SourceData need a non-null source to have been given.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal abstract class AttributedBaseFunctionalElement<TSource> : BaseFunctionalElement, IAttributedFunctionalElement<TSource>, IIdentOwner
       where TSource : class, ISourceElement

    {
        protected abstract string GetTypeSpecificationName(TSource sourceData);

        public TSource SourceData { get; private set; }

        protected override uint DataType
        {
            get
            {
                // use the source type
                return SourceData.CommonSrcType;
            }
        }

        protected AttributedBaseFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        { }

        public void InitializeFromSource(FunctionalElementType feType, int validSignatures, TSource sourceData)
        {
            // Base initialization runs first with an empty name; a non-null source then supplies
            // the base name through SetData.
            Initialize(feType, validSignatures, string.Empty);

            if (sourceData != null)
            {
                SetData(sourceData);
            }

            // Runs last, so overrides see SourceData, the base name and the identifier already
            // set.
            OnInitialize();
        }

        private void SetData(TSource sourceData)
        {
            SourceData = sourceData;
            m_BaseName = GetTypeSpecificationName(sourceData);
            // Joins parent name, gate type and position with underscores, e.g. parent FB1, gate
            // AND, position 3 gives FB1_AND_3.
            Identifier = GetFElementUniqueName(sourceData);
            IsNegated = SourceData.IsNegated;
        }

        protected virtual void OnInitialize() { }

        protected string GetFProgramWideUniqueName(string baseName)
        {
            return IdentNameFormatter.GetFProgramWideUniqueName(ParentElement.Name, baseName);
        }

        protected string GetFElementUniqueName(TSource sourceData)
        {
            return String.Format("{0}_{1}_{2}", ParentElement.Name, sourceData.GateType, PositionID);
        }

        public override object AccessKey
        {
            get { return SourceData; }
        }

        #region IIdentOwner Member

        /// <summary>
        /// Both ident members forward to the source, so ident data comes from it rather than from
        /// this element.
        /// </summary>
        bool IIdentOwner.HasIdent
        {
            get { return SourceData.HasIdent; }
        }

        Components.IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get { return SourceData.IdentDataAccess; }
        }

        #endregion
    }
}
