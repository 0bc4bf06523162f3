/*
 * Holds a coded-tree storage and a plain-tree storage and exposes them through properties that
 * throw ObjectDisposedException once the holder is disposed. Disposing the holder disposes each
 * storage that implements IDisposable and drops the reference to it.
 */
using System;

using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
   internal class KnowHowProtectionStorage : IKnowHowProtectionStorage, IDisposable
   {
      public KnowHowProtectionStorage( IStorage<ICodedTreeStorage> codedTreeStorage,
                                       IStorage<IPlainTreeStorage> plainTreeStorage )
      {
         if ( codedTreeStorage == null )
            throw new ArgumentNullException( "codedTreeStorage" );

         if ( plainTreeStorage == null )
            throw new ArgumentNullException( "plainTreeStorage" );

         m_CodedTreeStorage = codedTreeStorage;
         m_PlainTreeStorage = plainTreeStorage; 
      }

      private void CheckForDisposed()
      {
         if ( m_Disposed )
            throw new ObjectDisposedException( GetType().FullName );
      }
 
      #region IDisposable Member 

      /// <summary>
      /// Calling this more than once is harmless: the flag is set first, and later calls do
      /// nothing.
      /// </summary>
      public void Dispose()
      {
         if ( !m_Disposed )
         {
            m_Disposed = true;

            Dispose( ref m_CodedTreeStorage );
            Dispose( ref m_PlainTreeStorage );
         }
      }

      #endregion

      /// <summary>
      /// Only a disposable object is disposed and its field set to null; a reference that is not
      /// IDisposable stays in place after disposal.
      /// </summary>
      private void Dispose<T>( ref T obj ) where T : class
      {
         var disposable = obj as IDisposable;

         if ( disposable != null )
         {
            disposable.Dispose();
            obj = null;
         }
      }

      #region IKnowHowProtectionStorage

      public IStorage<ICodedTreeStorage> CodedTreeStorage
      {
         get
         {
            // Access after Dispose throws instead of returning a storage that may already be
            // disposed or null.
            CheckForDisposed();

            return m_CodedTreeStorage;
         }
      }

      public IStorage<IPlainTreeStorage> PlainTreeStorage
      {
         get
         {
            CheckForDisposed();

            return m_PlainTreeStorage;
         }
      }

      #endregion

      #region Member fields

      private IStorage<ICodedTreeStorage> m_CodedTreeStorage;
      private IStorage<IPlainTreeStorage> m_PlainTreeStorage;
      private bool m_Disposed;

      #endregion
   }
}
