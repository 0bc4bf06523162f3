/*
 * Interface compiler for data blocks that keeps the base ident adaptation and compile but never
 * recalculates offsets for an instance data block.
 */
using System;

using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;


using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface
{
    /// <summary>
    /// Interface compiler for datablocks.
    /// </summary>
    internal class DataBlockInterfaceCompiler : BaseInterfaceCompiler
    {
        private readonly IDataBlock m_DataBlock;

        public DataBlockInterfaceCompiler(IIECPLObject iecplObject) : base(iecplObject)
        {
            // The base constructor runs first, so a null object raises ArgumentNullException
            // before this type check.
            this.m_DataBlock = iecplObject as IDataBlock;
            if (this.m_DataBlock == null)
            {
                throw new ArgumentException("iecplObject must be of type IDataBlock");
            }
        }

        protected override bool RequiresOffsetRecalculation()
        {
            // Example: an instance DB without offsets gets no recalculation, while a non-instance
            // DB without offsets does.
            return !this.BlockInterface.IsInstanceDB && !this.BlockInterface.HasOffsets;
        }
    }
}
