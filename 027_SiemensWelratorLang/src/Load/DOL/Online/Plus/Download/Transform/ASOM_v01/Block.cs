/*
 * Maps an engineering-side block onto an ASOM block writer by reading the IECPL block behind the
 * core object and writing its attributes one by one: timestamps, load and work memory sizes,
 * number, auto-numbering, language, know-how protection, body description, optimize info, the
 * TO-block value and two library flags. Every writer call returns a result, and the first failed
 * result is returned at once, so no later setter runs. Plus code blocks get a
 * MultiBinaryTransformHandling built from the download information, and the body description and
 * optimize info are read through it. The library flags are written last by a separate helper.
 */
#region Using directives

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Online.Plus.BlockProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using static Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities;

using System;
using IBlockWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.IBlockWriter;

#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    ///  for the transform Peer for our implementation class for the Block.
    /// </summary>
    class Block : Transformer<DataInterface>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Block()
        {
            // The parent transformer for this class is a DataInterface.
            Parent = new DataInterface();
        }

        #endregion

        #region ITransformablePeerES overrides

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
        internal override IDataAccessResult TransformEStoAS( ICoreObject esObject,
                                                             IASObjectSimpleWriter simpleWriter,
                                                             ILoadContextWithoutOms transformator )
        {
            Guard.ThrowIfArgumentIsNull( esObject, nameof( esObject ) );
            Guard.ThrowIfArgumentIsNull( simpleWriter, nameof( simpleWriter ) );
            Guard.ThrowIfArgumentIsNull( transformator, nameof( transformator ) );

            // A writer that is not an IBlockWriter is rejected here, before anything is read from
            // the core object.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IBlockWriter>( simpleWriter, nameof( simpleWriter ) );

            // The "as" cast gives null when the IECPL object is missing or is not an IBlock; the
            // method then returns INVALID_ARGUMENTS and writes nothing.
            var iecplBlock = esObject.GetIECPLObject() as IBlock;

            if ( iecplBlock == null )
            {
                return DataAccessResult.FromOmspErrorCode( ErrorCode.INVALID_ARGUMENTS );
            }

            var res = writer.SetLastModified( iecplBlock.TimeStamps.LoadRelevantModified );

            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetLoadMemorySize( (uint) iecplBlock.GetLoadMemoryLength() );

            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetWorkingMemorySize( (uint) iecplBlock.GetWorkMemoryLength() );

            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetBlockNumber( (ushort) iecplBlock.Number );

            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetAutoNumbering( iecplBlock.AutoNumber );

            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetBlockLanguage( (ushort) iecplBlock.Language );

            if ( res.Failed )
            {
                return res;
            }

            // The protection mode is written for every block, but the password below is written
            // only for blocks that report know-how protection.
            res = writer.SetKnowhowProtectedMode( (ushort) esObject.GetCoreProtection() );

            if ( res.Failed )
            {
                return res;
            }

            if ( iecplBlock.IsKnowHowProtected )
            {
                // A null password becomes the empty string, which Convert.FromBase64String decodes
                // to an empty byte array; a stored value that is not valid Base64 makes the
                // conversion throw FormatException instead of returning a failed result.
                var password = esObject.GetCoreAttributes().Password ?? string.Empty;
                res = writer.SetKnowhowProtectedPassword( Convert.FromBase64String( password ) );
                if ( res.Failed )
                {
                    return res;
                }
            }

            res = writer.SetRuntimeModified( iecplBlock.TimeStamps.CodeModified );
            if ( res.Failed )
            {
                return res;
            }

            // Stays null for blocks that are not IPlusCodeBlock and is then passed to
            // GetIfrForBodyDescription as null.
            BlockLogic.DOL.Online.Plus.IMultiBinaryTransformHandling plusBinaryType = null;
            if ( iecplBlock is IPlusCodeBlock plusBlock )
            {
                plusBinaryType = new BlockLogic.DOL.Online.Plus.MultiBinaryTransformHandling( plusBlock, transformator.PlcDownloadInformation );
            }

            // The body description is written for every non-system block, and also for system
            // blocks whose block class is Event; other system blocks skip it.
            if ( !iecplBlock.IsSystem ||
                  iecplBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Event )
            {
                var bodyIfrDict = transformator.IfrManager.GetIfrForBodyDescription( iecplBlock,
                                                                                     plusBinaryType );
                res = writer.SetBodyDescription( bodyIfrDict );

                if ( res.Failed )
                {
                    return res;
                }
            }

            // Inside this branch plusBinaryType is never null, because it was assigned under the
            // same IPlusCodeBlock test above.
            if ( iecplBlock is IPlusCodeBlock )
            {
                // Advanced simulation download needs a link table
                if ( transformator.PlcDownloadInformation.IsAdvancedSimulationDownload &&
                     !plusBinaryType.HasBinary( PlusBinaryType.LinkTable ) )
                {
                    // This check runs before the optimize info is written, so an unsuitable block
                    // fails the whole transform with nothing more written.
                    return DataAccessResult.FromOmspErrorCode( ErrorCode.AS_SIMULATION_APPLICATION_UNSUITABLE_NOT_OM_COMPAT );
                }

                // The optimize info comes from the currently active binary type of the block, not
                // from a fixed one.
                byte[] optimizeInfo = plusBinaryType.GetBinaryArtifact( plusBinaryType.GetActiveBinaryType(),
                                                                        PlusBinaryArtifacts.OptimizeInfo );

                res = writer.SetOptimizeInfo( optimizeInfo );

                if ( res.Failed )
                {
                    return res;
                }
            }

            // The boolean is passed as an int, 1 for a basic TO block and 0 otherwise.
            int isTOBlock = iecplBlock.IsBasicTOBlock ? 1 : 0;
            res = writer.SetTOblockSetNumber( isTOBlock );

            if ( res.Failed )
            {
                return res;
            }

            // The result of the library flags helper becomes the result of the whole transform.
            return SetOMSFlagsForLibraryElements( esObject, writer );
        }

        /// <summary>
        /// Sets flag 2u to whether the IECPL object carries PlcLibraryInfo and flag 4u to whether
        /// the core object is a user library type, stopping after the first flag if it fails.
        /// </summary>
        private IDataAccessResult SetOMSFlagsForLibraryElements( ICoreObject esObject, IBlockWriter writer )
        {
            var iecplBlock = esObject.GetIECPLObject();
            // The null-conditional makes a missing IECPL object count as false, not as an error.
            var res = writer.SetFlag( 2u,
                                      value: iecplBlock?.PlcLibraryInfo != null );

            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetFlag( 4u,
                                  value: esObject.IsUserLibraryType() );

            return res;
        }

        #endregion
    }
}
