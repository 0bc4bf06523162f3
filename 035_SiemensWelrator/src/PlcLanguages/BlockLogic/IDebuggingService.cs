using Siemens.Automation.DomainServices.CoreAccess;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// IXmlAccess
    /// </summary>
    [PublicUse]
    public interface IDebugInfoXmlAccess
    {
        #region Members

        /// <summary>
        /// Is true if DebugUnit- or DebugBlockInformation contains any data.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Resets all dependencies and set the Debug*Information to empty.
        /// </summary>
        void Reset();

        /// <summary>
        /// Allows to read the data as string.
        /// </summary>
        /// <returns>Data as string</returns>
        string ReadFromString();

        /// <summary>
        /// Allows to read the data using an XmlReader.
        /// </summary>
        /// <returns>The data wrapped in an object stream.</returns>
        System.Xml.XmlReader ReadFromXmlReader();

        /// <summary>
        /// Allows to read the data using a XmlDocument.
        /// </summary>
        /// <returns>The data as readille parsed XmlDocument</returns>
        XmlDocument ReadFromXmlDocument();

        /// <summary>
        /// Allows to write data to Debug*Information using a XmlDocument.
        /// </summary>
        /// <param name="xmlDocument">The data wrapped in a XmlDocument.</param>
        /// <param name="dataVersion">The version of the content.</param>
        /// <seealso cref="WriteFromXmlDocument" />
        void WriteFromXmlDocument(XmlDocument xmlDocument, Version dataVersion);

        /// <summary>
        /// Allows to write data to Debug*Information using a string.
        /// </summary>
        /// <param name="xml">The data wrapped in a string.</param>
        /// <param name="dataVersion">The version of the content.</param>
        void WriteFromString(string xml, Version dataVersion);

        /// <summary>
        /// Allows writing of data to Debug*Information using an XmlWriter.
        /// </summary>
        /// <param name="dataVersion">The version of the content.</param>
        /// <returns>XmlWriter by which blob should be written</returns>
        XmlWriter WriteToXmlWriter(Version dataVersion);

        #endregion
    }

    /// <summary>
    /// Interface for accessing debug relevant information for a unit.
    /// </summary>
    [PublicUse]
    public interface IDebugUnitInformation : IDebugInfoXmlAccess 
    {
        /// <summary>
        /// Version of the information.
        /// </summary>
        Version Version { get; } 

        /// <summary>
        /// Obtains a <see cref="IDebugUnitSupplier" /> object which can be used to compute debug information for a language element in the unit from SAC addresses and vice versa.
        /// </summary>
        /// <returns>The <see cref="IDebugUnitSupplier" />.</returns>
        /// <remarks>To release the supplier object use <see cref="ReleaseDebugUnitSupplier()" />).</remarks>
        IDebugUnitSupplier GetDebugUnitSupplier();

        /// <summary>
        /// Releases the debug information supplier object.
        /// </summary>
        /// <remarks>Must be released before <see cref="IDebugInfoXmlAccess.Reset" /> is called.</remarks>
        void ReleaseDebugUnitSupplier();
    }

    /// <summary>
    /// Interface for accessing debug relevant information for a block.
    /// </summary>
    [PublicUse]
    public interface IDebugBlockInformation : IDebugInfoXmlAccess
    {
        /// <summary>
        /// Container object which holds ALL references to ALL idents of debug job target block. 
        /// Must not only contain information of ONE code block because it is shared with all unit suppliers.
        /// </summary>
        IDebugBlockIdentCache DebugBlockIdentCache { get; }

        /// <summary>
        /// Version of the information.
        /// </summary>
        Version Version { get; } 

        /// <summary>
        /// Gets the value indicating whether this instance is plus debug block information.
        /// </summary>
        /// <value><c>true</c> if this instance is plus debug block information; otherwise, <c>false</c>.</value>
        bool IsPlusDebugBlockInformation { get; }

        /// <summary>
        /// Releases all debug unit suppliers from internal cached list.
        /// </summary>
        void ReleaseAllDebugUnitSuppliers();

        /// <summary>
        /// Obtains the debug block supplier.
        /// </summary>
        IDebugBlockSupplier GetDebugBlockSupplier();

        /// <summary>
        /// Releases the debug block supplier.
        /// </summary>
        void ReleaseDebugBlockSupplier();

        /// <summary>
        /// Gets the size in bytes of the statement for the given step address code sequence.
        /// </summary>
        /// <param name="sac">The sac.</param>
        /// <returns>Statement size in bytes</returns>
        int GetStatementLength(long sac);

        /// <summary>
        /// Invoked after transferring the debug information to the runtime system. Gives the formatter the opportunity to execute some preparation functions.
        /// </summary>
        void StartDebug();

        /// <summary>
        /// Initiates rebuild of the debug information set using the recalculation container object provided.
        /// </summary>
        /// <param name="debugWatchJob">Debug watch job used for information recalculation.</param>
        void Recalculate(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugWatchJob debugWatchJob);

        /// <summary>
        /// Invoked before the end of a debug session. Gives the formatter the opportunity to execute some cleanup functions.
        /// </summary>
        void EndDebug();

        /// <summary>
        /// Serializes this instance compactely for read access outside this assembly.
        /// </summary>
        /// <param name="streamWriter">The stream writer.</param>
        /// <param name="dataVersion">The data version.</param>
        void Serialize(Action<Stream> streamWriter, Version dataVersion);

        /// <summary>
        /// Deserializes pre-serialized data.
        /// </summary>
        /// <param name="streamReader">The stream reader.</param>
        void Deserialize(Action<Stream, Version> streamReader);
    }
}
