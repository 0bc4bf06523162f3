using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

using System.IO;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
    /// <summary>
    /// Class that contains the logging code for the FLD-Reference with interface ILogCurrent.
    /// </summary>
    internal class ReferenceLoggerCurrent : ReferenceBaseCurrent, ILogContentCurrent
    {
        public ReferenceLoggerCurrent(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
            : base(netBase, createReferenceExchangeToDecorate)
        {
        }

        #region log elements of SingleDataContainer

        /// <summary>
        /// Converts layer to string without null.
        /// </summary>
        /// <param name="type">The state type that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(ElementLayer? type)
        {
            return CommonLogHelperFLD.GetLogString(type);
        }

        private string GetLogString(ConversionType? type)
        {
            return CommonLogHelperFLD.GetLogString(type);
        }

        /// <summary>
        /// Converts data to string without null.
        /// </summary>
        /// <param name="data">The data that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(string data)
        {
            return CommonLogHelperFLD.GetLogString(data);
        }

        /// <summary>
        /// Converts value to string without null.
        /// </summary>
        /// <param name="val">The value that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(int? val)
        {
            return CommonLogHelperFLD.GetLogString(val);
        }

        #endregion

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
        /// Writes identity info for this reference using the manager and compile-unit id held by
        /// the owning net.
        /// </summary>
        private bool GetIdentInfo(StreamWriter stream, uint printingLevel)
        {
            ReferenceDataCurrent reference = ReferenceData;
            // The cast assumes the net decorator is a NetLoggerCurrent; any other NetBaseCurrent
            // throws InvalidCastException here.
            NetLoggerCurrent netBase = (NetLoggerCurrent)NetBase;
            return CommonLogHelperFLD.LogIdentInfo(stream, netBase.IdentManager, reference.RefId, netBase.CompileUnitRefId, reference.UId, printingLevel);
        }

        /// <summary>
        /// Writes the reference fields and then its identity info; only the identity lookup can
        /// make the result false.
        /// </summary>
        bool ILogContentCurrent.Log(StreamWriter stream, uint printingLevel)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            bool result = true;

            ReferenceDataCurrent referenceDataCurrent = ReferenceData;

            // Field lines sit one level below the "Reference:" heading.
            string preamble = GetPreambleForLevel(printingLevel + 1);

            stream.WriteLine(GetPreambleForLevel(printingLevel) + "Reference:");
            stream.WriteLine(preamble + "ConversionType = " + GetLogString(referenceDataCurrent.ConversionType));
            stream.WriteLine(preamble + "DisplayString = " + GetLogString(referenceDataCurrent.DisplayString));
            stream.WriteLine(preamble + "Layer = " + GetLogString(referenceDataCurrent.Layer));
            stream.WriteLine(preamble + "RefId = " + GetLogString(referenceDataCurrent.RefId));
            stream.WriteLine(preamble + "UId = " + GetLogString(referenceDataCurrent.UId));

            // Ident info is passed printingLevel + 1 so it lines up with the field lines above.
            return result & GetIdentInfo(stream, printingLevel + 1);
        }
    }
}
