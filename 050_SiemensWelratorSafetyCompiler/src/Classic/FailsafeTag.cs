/*
 * Binds a tag to a runtime group. Init keeps the parameter's standard ident and, if the group's
 * program has a matching interface item, registers that item as a used variable for the group. It
 * returns false when the ident is null or no item is found, and true otherwise.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    // F-Compiler specific class
    // Class is derived from FailsafeSignal to use partially its member functions. 
    internal class FailsafeTag : FailsafeSignal, IFailsafeTag
    {
        private IIdent m_Ident;
        
        public bool Init(IFailsafeParam param, Siemens.Welrator.Safety.Compiler.Classic.IFailsafeRuntimegroup alg)
        {
            var retVal = false;
            m_Ident = param.StdParam;
            if (m_Ident == null)
            {
                return retVal;
            }
            var varDef = param.GetAssociatedBlockInterfaceItem(alg.Program);
            if (varDef != null)
            {
                alg.ProgramIntern.AddUsedVarsItem(varDef, alg);
                retVal = true;
            }
            return retVal;
        }
    }
}
