using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Compiler.Classic.Provider;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Determines a CRC value for the parameter from a tree instance. Calculate first looks at the
    /// signatures stored with the instance DB from a previous compile, taking the one named PBKCRC
    /// and also copying its text into the tree instance's ClassicPbkCrc. If none is found, it falls
    /// back to the constant actual parameter supplied for the instance's formal parameter R_ID.
    /// Value and IsSet are cleared up front and stay cleared when neither source gives a value, and
    /// the result is always 0.
    /// </summary>
    internal class PbkDbCrcProvider : ProviderBase
    {
        public IFailsafeNode TrInst { get; set; }
        public ISyntaxCheck SyntaxCheck { get; set; }

        public PbkDbCrcProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeNode treeInst, ISyntaxCheck syntaxCheck,
          bool isComplem)
          : base(paramDescr, isComplem)
        {
            TrInst = treeInst;
            SyntaxCheck = syntaxCheck;
            IsComplem = isComplem;
        }

        public override long Calculate()
        {
            Value = 0;
            IsSet = false;

            if (TrInst != null && !GetPbkCrcFromClassic())
            {
                {
                    uint pbkCrc = 0;
                    bool wasSet = false;

                    IFailsafeParam par = TrInst.GetActPar2FormParName("ID");
                    par = TrInst.GetActPar2FormParName("R_ID");

                    if (par != null)
                    {
                        // Only a constant actual parameter counts, and its DwordVal becomes the
                        // CRC; any other kind leaves the parameter unset.
                        IConstant c = par.StdParam as IConstant;
                        if (c != null)
                        {
                            pbkCrc = c.ConstantValue.DwordVal;
                            wasSet = true;
                        }
                    }
                    if (wasSet)
                    {
                        Value = pbkCrc;
                        IsSet = true;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Clears the result again and succeeds only when the tree instance's IDB carries a PBKCRC
        /// signature.
        /// </summary>
        private bool GetPbkCrcFromClassic()
        {
            Value = 0;
            IsSet = false;

            if (TrInst != null)
            {
                IFDataBlock idb = TrInst.GetIDB();

                if (GetPbkCrcFrmLastCompile(idb))
                {
                    return true;
                }
            }

            return false;
        }

        private bool GetPbkCrcFrmLastCompile(IFDataBlock idb)
        {
            // The IDB must be valid and have block info before its signatures are read; the first
            // signature named exactly PBKCRC wins and ends the loop.
            if (idb != null && idb.IsValid && idb.HasBlockInfo)
            {
                foreach (IFModuleSignature fModSig in idb.BlockInfo.Signatures)
                {
                    if (fModSig.SignatureName == "PBKCRC")
                    {
                        IsSet = true;
                        Value = (uint)fModSig.SignatureValue;
                        TrInst.ClassicPbkCrc = fModSig.ValueString;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
