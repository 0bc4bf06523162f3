/*
 * Writes one named local area of a controller into an ASOM_v02 controller area writer; the area is
 * chosen only by the name given to the constructor, and esObject is neither checked nor read. The
 * steps run in a fixed order: working memory zero, interface description, line comments,
 * cross-reference info when the area has tags, load memory size, value initial RID and
 * modification time. The load memory size has to come after the earlier steps, because it adds up
 * the byte lengths of the data they wrote plus the writer's own symbol memory size. Each step
 * returns at the first failed result.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using IControllerAreaWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02.IControllerAreaWriter;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.ST;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online;



#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// Implements controller areas.
    /// </summary>
    class ControllerArea : Transformer<DataInterface>
    {
        #region Construction

        /// <param name="areaName">
        /// The name of the local area this <see cref="ControllerArea"/> should handle, alsways use a new instance of ControllerArea</param>
        public ControllerArea( string areaName )
        {
            Parent = new DataInterface();
            // A null area name throws ArgumentNullException here, so m_AreaName is never null
            // later.
            m_AreaName = areaName ?? throw new ArgumentNullException( nameof( areaName ) );
        }

        #endregion

        #region ITransformablePeerES overrides

        /// <inheritDoc />
        public override IDataAccessResult EStoAS( ICoreObject esObject,
                                                  IASObjectSimpleWriter simpleWriter,
                                                  ILoadContextWithoutOms transformator )
        {
            // The public entry point forwards straight to TransformEStoAS with the same arguments.
            return TransformEStoAS( esObject, simpleWriter, transformator ) ;
        }

          
        internal override IDataAccessResult TransformEStoAS( ICoreObject esObject,
                                                             IASObjectSimpleWriter simpleWriter,
                                                             ILoadContextWithoutOms transformator )
        {
            Guard.ThrowIfArgumentIsNull( simpleWriter, nameof( simpleWriter ) );
            Guard.ThrowIfArgumentIsNull( transformator, nameof( transformator ) );

            var writer = Guard.ThrowIfArgumentIsNotOfType<IControllerAreaWriter>( simpleWriter, nameof( simpleWriter ) );

            //idb, edb merged to module instance ControllerAreaWriter => no working memory
            var res = writer.SetWorkingMemorySize( 0 );
            if ( res.Failed )
            {
               return res;
            }

            byte[] ifrInterface = transformator.GetInterfaceDescriptionForArea( m_AreaName );
            res = writer.SetInterfaceDescription( ifrInterface );
            if ( res.Failed )
            {
               return res;
            }

            byte[] lineCommentInformation = transformator.GetLineCommentIfrForArea(m_AreaName);
            // The whole line comment data for the area goes in as a single dictionary entry under
            // key 1.
            res = writer.SetLineComments(new Dictionary<uint, byte[]> { { 1, lineCommentInformation } } );
            if ( res.Failed )
            {
               return res;
            }

            // Stays 0 when the area has no tags, and then no cross-reference info is written at
            // all.
            uint xRefInfoSum = 0;
            var tags = transformator.GetTagListForDownload( m_AreaName );
            if ( tags.Count > 0 )
            {
                var xRefInfoData = transformator.IfrManager.GetIfrForXrefInfo( tags );

                res = writer.SetXrefInfo( xRefInfoData );
                if ( res.Failed )
                {
                    return res;
                }

                // Adds up the lengths of all values in the cross-reference dictionary; for
                // example, entries of 10 and 30 bytes give 40.
                xRefInfoSum = (uint) xRefInfoData.Values.Select( v => v.Length ).Sum( l => l );
            }

            // CalculateLoadMemorySize returns both a result and a size, and the size is used only
            // when the result did not fail.
            var ret = writer.CalculateLoadMemorySize();
            res = ret.res;
            uint symbolMemSize = ret.size;
            if ( res.Failed )
            {
               return res;
            }

            // For example, 40 bytes of xref info, 12 of line comments, 100 of interface
            // description and a symbol size of 8 give a load memory size of 160.
            uint loadMemory = xRefInfoSum + (uint) lineCommentInformation.Length + (uint) ifrInterface.Length + symbolMemSize;
            res = writer.SetLoadMemorySize( loadMemory );
            if ( res.Failed )
            {
               return res;
            }

            // get configured rid - the peer will have changed the rid to type EdbfMode::INTVAR since these have no RidDependencyInfo
            OnlineRid persistedRid = transformator.RidService.GetConfiguredTypeRid( (OnlineRid) writer.GetRid() );
            // The RID is the configured type RID looked up from the writer's current RID, wrapped
            // in an SPLRid.
            res = writer.SetValueInitialDescriptionRID( new SPLRid( (uint) persistedRid ) );
            if ( res.Failed )
            {
               return res;
            }

            var timestamp = transformator.GetTimestampForArea( m_AreaName );
            // The last step's result is returned directly as the result of the transform.
            return writer.SetValueInitialTypeInfoModificationTime( timestamp );
        }

        #endregion

        #region Local data

        /// <summary>
        /// The name of the local area handled by this instance
        /// </summary>
        protected readonly string m_AreaName;

        #endregion
    }
}
