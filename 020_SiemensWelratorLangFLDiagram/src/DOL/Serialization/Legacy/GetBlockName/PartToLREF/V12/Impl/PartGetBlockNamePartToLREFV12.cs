/*
 * Plain V12 part that exposes the base PartData for reading and replacing. This lets the
 * GetBlockName net conversions move a part's data object between part and instruction part
 * instances without copying it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using System;

    internal class PartGetBlockNamePartToLREFV12 : PartBaseV12
    {
        public PartGetBlockNamePartToLREFV12(
            NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate
            ) : base(netBase, createPartExchangeToDecorate)
        {
        }

        public DataContainer.V12.PartDataV12 InternalPartData
        {
            get
            {
                return PartData;
            }
            set
            {
                PartData = value;
            }
        }
    }
}
