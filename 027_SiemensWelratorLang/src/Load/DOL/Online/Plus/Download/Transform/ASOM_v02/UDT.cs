using System.Diagnostics;
#region Using directives

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Utilities;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Online.Plus.BlockProvider;

using Siemens.Welrator.PlcLanguages.BlockLogic.Managed;
using IUDTWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02.IUDTWriter;

using static Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities;


#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    ///  for our implementation class for the UDT
    /// </summary>
    class UDT : Transformer<DataType>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UDT()
        {
            Parent = new DataType();
        }

        #endregion

        #region Transformer<DataType> overrides

        /// <summary>
        /// Transforming from ES to AS data model from the ES side
        /// </summary>
        /// <param name="esObject"> The es domain object </param>
        /// <param name="simpleWriter"> The simple writer </param>
        /// <param name="transformator"> The load context </param>
        /// <returns>
        /// <see cref="IDataAccessResult"/> with the status of the operation.
        /// DataAccessResult.Success if the operation was successful.
        /// DataAccessResult.Failed if the operation was needed to stop.
        /// Return DataAccessResult with error state - </see>
        /// </returns>
        /// <exception cref="DataAccessException">
        /// The DataAccessException (exception without StackTrace).  Contains the OMSErrorCode. </exception>
        internal override IDataAccessResult TransformEStoAS( ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator )
        {
            Guard.ThrowIfArgumentIsNull( esObject, nameof( esObject ) );
            Guard.ThrowIfArgumentIsNull( simpleWriter, nameof( simpleWriter ) );
            Guard.ThrowIfArgumentIsNull( transformator, nameof( transformator ) );

            // Throws unless the writer implements IUDTWriter, so a transformer registered for the
            // wrong object kind fails here before anything is written.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IUDTWriter>( simpleWriter, nameof( simpleWriter ) );

            // Only the load-relevant modification time is sent, so edits that do not affect the
            // downloaded data leave the controller's timestamp unchanged.
            var timeStamp = esObject.GetIECPLObject().TimeStamps.LoadRelevantModified;
            var res = writer.SetLastModified( timeStamp );

            // Each setter result is checked in turn and the first failure is returned as is,
            // leaving the later properties unwritten.
            if ( res.Failed )
            {
                return res;
            }

            uint loadMemory = GetLoadMemoryRequirement( esObject );
            res = writer.SetLoadMemorySize( loadMemory );

            if( res.Failed )
            {
                return res;
            }

            return SetOMSFlagsForLibraryElements( esObject, writer ); 
        }

        /// <summary>
        /// Clamps the length to the unsigned range the writer takes: a negative result becomes 0,
        /// and a non-negative long is cast straight to uint.
        /// </summary>
        private static uint GetLoadMemoryRequirement( ICoreObject esObject )
        {
            var udt = esObject.GetIECPLObject();
            long loadMemory = udt.GetLoadMemoryLength();
            return loadMemory < 0 ? 0 : (uint) loadMemory;
        }

        private IDataAccessResult SetOMSFlagsForLibraryElements( ICoreObject esObject, IUDTWriter writer )
        {
            // A null IECPL object or missing library info gives false for flag 2 rather than an
            // exception.
            var plcLibrary = esObject.GetIECPLObject()?.PlcLibraryInfo;
            var res = writer.SetFlag( 2u,
                                      value: plcLibrary != null );

            if ( res.Failed )
            {
                return res;
            }

            // Flag 4 is written even when flag 2 is false; the two flags come from separate
            // checks.
            res = writer.SetFlag( 4u,
                                  value: esObject.IsUserLibraryType() );

            return res;
        }

        #endregion
    }
}
