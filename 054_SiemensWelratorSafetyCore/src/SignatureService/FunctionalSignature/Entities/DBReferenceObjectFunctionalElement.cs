/*
 * Represents a reference to a data block from within a code block and groups the local data
 * elements that resolve to it. AddLocalDataElement collects those elements, and the data-block
 * accessor members answer from the first one collected. Its data type is the identifier given to
 * Initialize rather than one derived from the elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.SignatureService;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class DBReferenceObjectFunctionalElement : IntrinsicFunctionalElement, IDataBlockAccessor, IReferenceObjectFunctionalElement, IFunctionalElement
    {
        public IList<IReferenceObjectOwner> LocalDataElements { get; }

        /// <summary>
        /// Zero until Initialize supplies the identifier.
        /// </summary>
        private uint m_DataTypeIdentifier;
        protected override uint DataType
        {
            get { return m_DataTypeIdentifier; }
        }

        public DBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory) : base(parent, fSignatureFactory)
        {
            LocalDataElements = new List<IReferenceObjectOwner>();
        }

        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, string baseName, uint dataTypeIdentifier)
        {
            m_DataTypeIdentifier = dataTypeIdentifier;
            Initialize(feType, validSignatures, baseName);
        }

        public void AddLocalDataElement(IReferenceObjectOwner functionalElement)
        {
            LocalDataElements.Add(functionalElement);
        }

        bool IDataBlockAccessor.UsesDataBlock
        {
            get 
            {
                // Only the first local data element is consulted. With none added, First throws
                // InvalidOperationException, so at least one element must be attached before these
                // members are used.
                var accessor = LocalDataElements.First() as IDataBlockAccessor;
                return accessor != null && accessor.UsesDataBlock;
            }
        }
        string IDataBlockAccessor.DataBlockName
        {
            get 
            {
                // Callers are expected to check UsesDataBlock first. A false answer makes this
                // throw, including when the first element is not an IDataBlockAccessor.
                if (!((IDataBlockAccessor) this).UsesDataBlock)
                {
                        throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");    
                }

                return ((IDataBlockAccessor)LocalDataElements.First()).DataBlockName; 
            }
        }
        IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
        {
            if (!((IDataBlockAccessor)this).UsesDataBlock)
            {
                    throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");    
            }
            return ((IDataBlockAccessor)LocalDataElements.First()).GetDataBlockInformationProvider();
        }
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // Unlike the other elements, this one passes no level to the visualizer.
            visualizer.Visualize(this);
        }
    }
}
