using Siemens.Welrator.Lang.PLInterface.BlockInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    /// <summary>
    /// Turns interface data from several sources (AS SSB bytes, IFR XML, MC7 length, online vars)
    /// back into this instance, and writes it out as IFR or OMSp.
    /// </summary>
    public interface IBlockInterfaceOnline
    {
        /// <summary>Writes the <see cref="IBlockInterface"/> as IFR into <paramref name="writer"/></summary>
        /// <param name="writer">The target <see cref="XmlWriter"/> for the IFR</param>
        void WriteIFR(XmlWriter writer);

        /// <summary>
        /// Writes the <see cref="IBlockInterface"/> as IFR with comments into <paramref name="writer"/>.
        /// Only variables with an commented identifier are considered.
        /// </summary>
        /// <param name="writer">The target <see cref="XmlWriter"/> for the IFR</param>
        /// <param name="downloadCultures">The culture with which the related block should be read from the CPU.</param>
        void WriteCommentsIFR(XmlWriter writer, IEnumerable<CultureInfo> downloadCultures);

        /// <summary>
        /// Returns the list of OpnsPackages containing OMSp data. This data is used in CreateCpuDB and CreateCpuDB process.
        /// Instance holds the OMSp data that was created and validated during regeneration and thus can directly be returned
        /// without re-reading from DB or regeneration.
        /// </summary>
        /// <returns>Current list of OpnsPackages containing OMSp</returns>
        List<byte[]> GetOMSpBinaries();

        /// <summary>
        /// Triggers a new generation of all OMSp from the current interface
        /// and validates the result.
        /// </summary>
        /// <returns> list of OpnsPackages containing OMSp</returns>
        List<byte[]> GenerateAndValidateOMSpBinaries();

        /// <summary>Regenerates this instance from the AsSsb MAP content</summary>
        /// <param name="asSSB"> byte array with AS element of the DB</param>
        /// <returns>Returns true if successful; Exceptions are propagated to the caller</returns>
        bool RegenerateFromAsSSB(byte[] asSSB);

        /// <summary>Check if instance had been regenerated</summary>
        /// <returns>Returns true if the interface has been regenerated at least one time</returns>
        bool HasRegeneratedInterface();

        /// <summary>Regenerates the padding bytes of the db based on the mc7 code length</summary>
        /// <returns>Returns true if successful</returns>
        bool RegenerateCpuDbFromMc7(uint mc7Length);

        /// <summary>Regenerates this instance from the content of an Identifier File in XML format</summary>
        /// <param name="xmlIFR">Identifier File to import as a stream</param>
        /// <param name="xmlIFRLineComments">The line comments from the IFR that can not
        /// be stored elsewhere.</param>
        /// <returns>Returns true if successful; Exceptions are propagated to the caller</returns>
        bool RegenerateFromIFR(Stream xmlIFR, string xmlIFRLineComments = null);

        /// <summary>Regenerates this instance from the content of an Identifier File in XML format</summary>
        /// <param name="xmlIFR">Identifier File to import as a stream</param>
        /// <param name="xmlIFRLineComments">The line comments from the IFR that can not
        /// be stored elsewhere.</param>
        /// <returns>Returns true if successful; Exceptions are propagated to the caller</returns>
        bool RegenerateFromIFR(byte[] xmlIFR, string xmlIFRLineComments);

        /// <summary>Adapts this instance from the vars (incl. types) on the target</summary>
        /// <param name="updateIdents">whether to update the identifier values, the default value is false</param>
        /// <param name="uploadCompleteSw">whether to upload the complete software, the default value is false</param>
        /// <exception cref="System.NotSupportedException">Thrown if interface is not an LBlockInterface</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if plc is null</exception>
        /// <exception cref="System.ArgumentException">Thrown if no block online element can be found in plc</exception>
        void AdaptFromOnline(bool updateIdents, bool uploadCompleteSw = false);
    }
}
