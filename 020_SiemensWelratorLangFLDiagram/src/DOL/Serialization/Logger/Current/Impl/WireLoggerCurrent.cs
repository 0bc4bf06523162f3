using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

using System;
using System.IO;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
    /// <summary>
    /// Class that contains the logging code for the FLD-Wire with interface ILogCurrent.
    /// </summary>
    internal class WireLoggerCurrent : WireBaseCurrent, ILogContentCurrent
    {
        public WireLoggerCurrent(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        {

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

        /// <summary>
        /// Converts value to string without null.
        /// </summary>
        /// <param name="val">The value that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(bool? val)
        {
            return CommonLogHelperFLD.GetLogString(val);
        }

        /// <summary>
        /// Converts layer to string without null.
        /// </summary>
        /// <param name="type">The state type that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(ElementLayer? type)
        {
            return CommonLogHelperFLD.GetLogString(type);
        }

        /// <summary>
        /// Converts viewInfo to string without null.
        /// </summary>
        /// <param name="viewInfo">The viewInfo that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(DataContainer.Current.ViewInfoDataCurrent viewInfo)
        {
            return CommonLogHelperFLD.GetLogString(viewInfo);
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
        /// Writes the wire fields and one line per known connection kind; always returns true.
        /// </summary>
        bool ILogContentCurrent.Log(StreamWriter stream, uint printingLevel)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            bool result = true;

            DataContainer.Current.WireDataCurrent wire = WireData;
            stream.WriteLine(GetPreambleForLevel(printingLevel) + "Wire:");

            string preamble = GetPreambleForLevel(printingLevel + 1);
            stream.WriteLine(preamble + "IsPowerline = " + GetLogString(wire.IsPowerline));
            stream.WriteLine(preamble + "Layer = " + GetLogString(wire.Layer));
            stream.WriteLine(preamble + "UId = " + GetLogString(wire.UId));
            stream.WriteLine(preamble + "ViewInfo = " + GetLogString(wire.ViewInfo));

            // The null-conditional check skips the heading for a null or empty connection list.
            if (wire.Connections?.Count > 0)
            {
                stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Connections:");

                // Connection kinds not matched below are skipped silently and do not change the
                // result.
                foreach (DataContainer.Current.Connection.IBaseConnectionCurrent connection in wire.Connections)
                {
                    if (connection is DataContainer.Current.Connection.ConnectionToReferenceDataCurrent connectionToReference1)
                    {
                        // Each connection stays on a single line: the pieces are written with
                        // Write and ended by one WriteLine.
                        stream.Write(GetPreambleForLevel(printingLevel + 2) + "OCon: ");
                        stream.Write(" ReferenceUId = " + GetLogString(connectionToReference1.ReferenceUId));
                        stream.WriteLine();
                    }
                    else if (connection is DataContainer.Current.Connection.ConnectionToCallPartParameterDataCurrent callPartParameter)
                    {
                        stream.Write(GetPreambleForLevel(printingLevel + 2) + "CCon: ");
                        stream.Write(" CommentId = " + GetLogString(callPartParameter.CommentId));
                        stream.Write(" CommentString = " + GetLogString(callPartParameter.CommentString));
                        stream.Write(" ConnectionName = " + GetLogString(callPartParameter.ConnectionName));
                        stream.Write(" PartUId = " + GetLogString(callPartParameter.PartUId));
                        stream.WriteLine();
                    }
                    else if (connection is DataContainer.Current.Connection.ConnectionToPartDataCurrent connectionToPart)
                    {
                        stream.Write(GetPreambleForLevel(printingLevel + 2) + "PCon: ");
                        stream.Write(" CommentId = " + GetLogString(connectionToPart.CommentId));
                        stream.Write(" CommentString = " + GetLogString(connectionToPart.CommentString));
                        stream.Write(" ConnectionName = " + GetLogString(connectionToPart.ConnectionName));
                        stream.Write(" PartUId = " + GetLogString(connectionToPart.PartUId));
                        stream.WriteLine();
                    }
                }
            }
            return result;
        }
    }
}
