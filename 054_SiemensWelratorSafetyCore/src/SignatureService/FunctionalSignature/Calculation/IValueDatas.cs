using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// only used for plus, intially added also for fmx but here conversions were to high - so use based structs there
    /// </summary>
    internal interface IValueDatas
    {
        /// <summary>
        /// Data section relevant when bit data type -> so this relevance should be hold by bis and this rotation
        /// aspects and mappings are necessary for ISafeFB signature within TIA as external signature is
        /// conncet to path calculation in which the separate elements were defined
        /// </summary>
        bool RotateCrc { set; get; }

        /// <summary>
        /// value which should be compensated explicitly like in the PFC in the BRIVOBEX block signature implementation
        /// agreed as seed to give the unique solution
        /// seed around 214m values tested, also some dangerous seeds around 5-10 times more values detected. Wrong same setting as for CRC on target devices - so warnings only
        /// </summary>
        uint CompensationValue { set; get; }

        /// <summary>
        /// All value parts - including values for arrays or structs in consumable hierarchical structure
        /// first composite element is composite element of data of the current block/udt in sequential order
        /// sub containers value arrays (containing values of the same type) list in order of appearance
        /// </summary>
        IList<Tuple<IValueData, IMemberDescriptionInfo>> Data { get; }

        /// <summary>
        /// Entries keep the order in which they were added, which sets the order they are consumed
        /// in.
        /// </summary>
        void Add(IValueData valueData, IMemberDescriptionInfo memberDescriptionInfo);

        /// <summary>
        /// Hands every entry to the formatter for display.
        /// </summary>
        void ConsumeAndVisualize(IVisualizationFormatter formatter); 
    }

    /// <summary>
    /// Kind of a value data node.
    /// </summary>
    enum ValueDataType
    {
        Block,
        Primitive,
        MultiInstance,
        Udt,
        Array,
        Struct
    }
}
