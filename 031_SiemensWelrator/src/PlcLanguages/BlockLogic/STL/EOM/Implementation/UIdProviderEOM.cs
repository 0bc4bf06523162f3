/*
 * Wraps a CommonUIdProvider behind IUIdProvider. The constructor seeds it with existing UIds when
 * a non-empty sequence is given, and GetUId returns one UId from it, discarding the provider's out
 * flag.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
	internal class UIdProviderEOM : IUIdProvider
	{
	    private readonly ICommonUIdProvider m_CommonUIdProvider;

	    public UIdProviderEOM(IEnumerable<int> uids)
	    {
            m_CommonUIdProvider = new CommonUIdProvider();

            // initialize with existing UIds 
		    if (uids != null && uids.Any())
		    {
		        m_CommonUIdProvider.ResetAndInitialize(uids.ToArray());
		    }
        }

	    /// <inheritdoc />
        public int GetUId()
	    {
	        bool dummy;
	        return m_CommonUIdProvider.GetOneUId(out dummy);
	    }
	}
}
