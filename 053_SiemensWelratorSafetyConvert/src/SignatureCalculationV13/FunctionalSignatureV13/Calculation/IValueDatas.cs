/*
 * Container of value entries, each paired with a member description, plus settable RotateCrc and
 * CompensationValue used alongside them; it can also write its contents to a visualization
 * formatter.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IValueDatas
    {
        bool RotateCrc { get; set; }
        uint CompensationValue { get; set; }
        /// <summary>
        /// Data is exposed as a mutable IList, so entries can be changed without going through Add.
        /// </summary>
        IList<Tuple<IValueData, IMemberDescriptionInfo>> Data { get; }
        void Add(IValueData valueData, IMemberDescriptionInfo memberDescriptionInfo);
        void ConsumeAndVisualize(IVisualizationFormatter formatter);
    }
}
