using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

using System.IO;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
    /// <summary>
    /// Class that contains the logging code for the FLD-Part with interface ILogCurrent.
    /// </summary>
    internal class PartLoggerCurrent : PartBaseCurrent, ILogContentCurrent
    {
        public PartLoggerCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {

        }

        /// <summary>
        /// Returns white spaces for the given indention level.
        /// </summary>
        /// <param name="level">The indention level.</param>
        /// <returns>Preamble of VarSpaces;</returns>
        private static string GetPreambleForLevel(uint level)
        {
            return CommonLogHelperFLD.GetPreambleForLevel(level);
        }

        /// <summary>
        /// Writes the "Part:" heading and hands the fields to the shared helper, one level deeper.
        /// </summary>
        bool ILogContentCurrent.Log(StreamWriter stream, uint printingLevel)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            bool result = true;
            // Write rather than WriteLine, so whatever LogPartData writes first continues on the
            // same line as the heading.
            stream.Write(GetPreambleForLevel(printingLevel) + "Part:");

            // Non-short-circuit & still runs LogPartData; with result always true, its return
            // value decides the outcome.
            return result & CommonLogHelperFLD.LogPartData(stream, PartData, printingLevel + 1);
        }
    }
}
