#region Using directives

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    ///  for our implementation class for the DBs
    /// </summary>
    class ASObjectES : Transformer<ASObjectSimple>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ASObjectES()
        {
            Parent = new ASObjectSimple();
        }

        #endregion

        #region Transformer<ASObjectSimple> overrides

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

            // Throws unless the writer implements IASObjectESWriter.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IASObjectESWriter>( simpleWriter, nameof( simpleWriter ) );

            var ifrManager = transformator.IfrManager;

            // The ES identity is compressed with the global input tag dictionary before it is
            // stored.
            byte[] identES = ifrManager.CompressByteArray( DictTypes.GlobalInTagDict, 
                                                           transformator.GetIdentES( esObject ) );
            var res = writer.SetIdentES( identES );

            if ( res.Failed )
            {
                return res;
            }

            // Working memory is always set to 0 for these objects.
            return writer.SetWorkingMemorySize( 0 );
        }

        #endregion
    }
}
