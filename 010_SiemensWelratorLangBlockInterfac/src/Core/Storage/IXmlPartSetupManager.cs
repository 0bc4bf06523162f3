/*
 * Declares the calls that set up an interface's storage through an IStorageManager. There are
 * four: plain setup, an instance DB built from a source block, an instance DB with no source, and
 * an array DB.
 */
using Siemens.Welrator.Lang.Types.DOLExternal;


using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Visit;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Internal;
using Siemens.Automation.ObjectFrame.Ast;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Core.Support.UDA;
using Siemens.Welrator.Lang.BlockInterface.DAC;
using Siemens.Welrator.Lang.BlockInterface.TIAUI;
using Siemens.Welrator.Lang.BlockInterface.TIAUI.DIN61512;
using Siemens.Automation.ObjectFrame.Classes;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Tia.Plc.MemoryModel.Catalog.Domain;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Interface for functions needed at setup time
    /// </summary>
    internal interface IXmlPartSetupManager
    {
        void SetupStorage(IStorageManager manager);
        /// <summary>
        /// The source block arrives as a raw ICoreObject; SetupIDBwithoutSource is the variant for
        /// when there is none.
        /// </summary>
        void SetupIDB(IStorageManager manager, ICoreObject sourceBlock);
        void SetupIDBwithoutSource(IStorageManager manager);
        /// <summary>
        /// The element type comes by name, together with an upper limit. The three HMI flags are
        /// false when left out.
        /// </summary>
        void SetupArrayDB(IStorageManager storageManager, string typeName, int upperLimit, bool thisHmiAccessible = false, bool thisHmiVisible = false, bool thisHmiWritable = false);
    }
}
