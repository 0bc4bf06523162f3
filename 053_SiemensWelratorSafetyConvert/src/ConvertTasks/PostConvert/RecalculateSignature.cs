/*
 * Recomputes the interface signature of failsafe blocks after conversion. Run does nothing unless
 * the context holds an F-CPU of the Plus type; it then passes each block from the context's full
 * F-block list whose interface provides a signature to the signature service, one call per block.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.ModelInterface;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
	  internal class RecalculateSignature : BaseConvertTask<MainConvertContext>
	  {
	    #region Fields

	    private readonly IFailsafeSignatureService m_FailsafeSignatureService;

	    #endregion //Fields

	    #region Construction
			  
	    public RecalculateSignature (IFailsafeSignatureService failsafeSignatureService)
	    {
	      m_FailsafeSignatureService = failsafeSignatureService;
	    }

	    #endregion // Construction

	    #region SourceUpdateTask Implementation

	    public override void Run()
	    {
        // IsFCpu is tested first, so FCpu is only read when the context holds one.
        if(Context.IsFCpu &&  Context.FCpu.TypeInformation.IsPlus)
        {
          foreach (IFBlock block in Context.AllFBlocks.Where(t => t.BlockInterface.ProvidesSignature))
          {
            m_FailsafeSignatureService.CalculateInterfaceSignature(block);
          }
        }
	    }

	    #endregion // SourceUpdateTask Implementation
	  }
}
