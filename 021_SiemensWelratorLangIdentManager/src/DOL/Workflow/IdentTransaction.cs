/*
 * Guards a unit of ident storage work. The constructor takes an id from a static counter and
 * records the storage manager's flush count. Commit checks that the manager is still initialized
 * and that no flush has happened since then, and only then flushes storage once with event
 * handling postponed.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
  internal sealed class IdentTransaction
  {
    private static int s_GlobalTransactionId;
    private readonly IdentManager m_IdentManager;
    private readonly int m_TransactionId;
    private readonly int m_FlushCountAtTransactionStart;

    #region construction

    internal IdentTransaction( IdentManager identManager )
    {
      if ( identManager == null )
      {
        throw new ArgumentNullException( "identManager" );
      }

      this.m_IdentManager = identManager;
      // Post-increment gives the first transaction the id 0.
      this.m_TransactionId = s_GlobalTransactionId++;
      this.m_FlushCountAtTransactionStart = ((IdentStorageManager)identManager.GetIdentStorageManager()).FlushCount;
    }

    #endregion construction

    #region public methods

    public void Commit()
    {
      if ( !this.m_IdentManager.IsInitialized )
      {
        throw new InvalidIdentManagerAccessException( "A open transaction found on unregistered IdentManager" );
      }
      else if ( ((IdentStorageManager)this.m_IdentManager.GetIdentStorageManager()).FlushCount != this.m_FlushCountAtTransactionStart )
      {
        throw new IdentManagerException( "Flush count difference found, indicating that a Flush inside a Transaction occured." );
      }
      else
      {
        // Events raised by the flush are held back until the using scope ends.
        using ( m_IdentManager.PostponeEventHandling() )
        {
          this.m_IdentManager.StorageManager.Flush();
        }
      }
    }

    #endregion public methods
  }
}
