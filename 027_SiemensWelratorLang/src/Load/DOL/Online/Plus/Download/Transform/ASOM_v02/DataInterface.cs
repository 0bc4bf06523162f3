/*
 * Extends the earlier DataInterface transformer so that the AS data interface also gets compiler
 * switches, a multilingual title and cross-reference IFR data. TransformEStoAS runs the base
 * transformation first. It writes compiler switches only when code block data exists, then the
 * title keyed by LCID, then the xref dictionary, and any failed write is returned at once.
 * GetCompilerSwitches reads the whole compiler-settings blob into memory and compresses it through
 * the IFR manager before it is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using IDataInterfaceWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06.IDataInterfaceWriter;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.Lang.Model.SwTarget;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using System.IO;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Fingerprint.Internal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.ModelAccess.ExecutableFlags;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.DataInterface
    {
        public DataInterface()
        {
            this.Parent = new SWObject();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // The writer is checked against the ASOM_v06 IDataInterfaceWriter alias, not a v02
            // interface; any other writer makes the guard throw.
            IDataInterfaceWriter enhancedWriter = Guard.ThrowIfArgumentIsNotOfType<IDataInterfaceWriter>(simpleWriter, "simpleWriter");

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            IModelAccess<ICodeBlockDataAccess> codeBlockData = CodeBlockDataAccess.FromCodeBlock(esObject);

            // Without a code block instance the switches are skipped, but the title and xrefs are
            // still written.
            if (codeBlockData.InstanceExists)
            {
                byte[] compilerSwitches = GetCompilerSwitches(transformator, codeBlockData);

                result = enhancedWriter.SetCompilerSwitches(compilerSwitches);
                if (result.Failed)
                {
                    return result;
                }
            }

            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(esObject);

            IDictionary<System.Globalization.CultureInfo, string> ifrs = transformator.IfrManager.GetIfrForBlockTitle(iecplObject);

            // Each culture key becomes its LCID as uint, e.g. LCID 1031 becomes key 1031u.
            Dictionary<UInt32, string> contents = ifrs.ToDictionary(kvp => (uint)kvp.Key.LCID, kvp => kvp.Value);

            result = enhancedWriter.SetTitle(contents);

            if (result.Failed)
            {
                return result;
            }

            // The xref data is already keyed by uint and is passed on unchanged.
            Dictionary<UInt32, byte[]> xrefs = transformator.IfrManager.GetIfrForXrefInfo(iecplObject);

            return enhancedWriter.SetXrefInfo(xrefs);
        }

        private static byte[] GetCompilerSwitches(ILoadContextWithoutOms transformator, IModelAccess<ICodeBlockDataAccess> codeBlockData)
        {
            CoreXmlBlob esBlob = codeBlockData.ModelAccess.CompilerSettings;

            byte[] arr;
            // The blob stream is disposed when reading ends, even if an exception is thrown.
            using (Stream blobStream = esBlob.GetStream(BlobMode.ReadMode))
            {
                // Reads the blob until the array, which is as long as the stream, is filled.
                arr = new byte[blobStream.Length];
                int offset = 0;
                while (offset < arr.Length)
                {
                    // Read may return fewer bytes than requested. For a 10-byte stream that
                    // returns 6 and then 4, offset goes 0, 6, 10 and the loop ends.
                    int read = blobStream.Read(arr, offset, arr.Length - offset);
                    // A return of 0 or less ends the loop early, and the rest of the array stays
                    // zero-filled.
                    if (read <= 0)
                    {
                        break;
                    }
                    offset += read;
                }
            }

            // The raw bytes are compressed under the CompilerSettings dictionary type, and the
            // compressed array is what gets written.
            arr = transformator.IfrManager.CompressByteArray(Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.CompilerSettings, arr);
            return arr;
        }
    }
}
