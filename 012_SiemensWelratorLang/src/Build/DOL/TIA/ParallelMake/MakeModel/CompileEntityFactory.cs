/*
 * Maps a block object to a compile entity by testing, in order, for a library element, a code
 * block, a data block and a user data type; anything else throws NotSupportedException, so a
 * returned value is never null. Data blocks that have a typed source object take their generator
 * order from the entity built recursively for that source. For example, a data block generated
 * from an STL code block gets order 1 and is grouped with its source.
 */
using System;
using System.IO;

using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    internal class CompileEntityFactory : ICompileEntityFactory
    {
        public CompileEntityFactory(ICoreObjectAccess coreObjectAccess)
        {
            m_CoreObjectAccess = coreObjectAccess ?? throw new ArgumentNullException(nameof(coreObjectAccess));
        }

        public ICompileEntity? CreateCompileEntity(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            ICompileEntity? entity = null;

            var blockType = iecplObject.Blocktype;
            // The library check comes first, so a library element that is also a code block
            // becomes a system-element entity with order 0 rather than a code-block entity.
            if (blockType == BlockClass.LibraryElement || m_CoreObjectAccess.IsLibElement(iecplObject))
            {
                entity = new SystemElementCompileEntity(iecplObject.Name, iecplObject);
            }
            else if (iecplObject is Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock)
            {
                entity = new CodeBlockCompileEntity(iecplObject.Name, iecplObject);
            }
            else if (iecplObject is Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock)
            {
                // A data block whose type is None is rejected with InvalidDataException instead of
                // producing an entity.
                if (dataBlock.DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.None)
                {
                    throw new InvalidDataException($"Data block {dataBlock.Name} has invalid type {dataBlock.DatablockType.Type}");
                }

                var p_GeneratorOrder = 0;
                // Both SourceObject and its SwType must be set; otherwise the order stays 0. If
                // the source object cannot be mapped, the recursive call throws
                // NotSupportedException, and that exception propagates out of this call.
                if (dataBlock.SourceObject != null && dataBlock.SourceObject.SwType != null)
                {
                    ICompileEntity p_DependingEntity = CreateCompileEntity(dataBlock.SourceObject);
                    p_GeneratorOrder = p_DependingEntity.GeneratorOrder;
                }

                entity = new DataBlockDataCompileEntity(iecplObject.Name, iecplObject, p_GeneratorOrder);
            }
            else if (iecplObject is Siemens.Welrator.PlcLanguages.BlockLogic.IUserDataType)
            {
                entity = new UserDataTypeCompileEntity(iecplObject.Name, iecplObject);
            }

            if (entity != null)
            {
                return entity;
            }

            // This is reached only when no branch above matched; the message shows the name,
            // followed by the block type and number in brackets.
            throw new NotSupportedException($"{iecplObject.Name} [{iecplObject.Blocktype}{iecplObject.Number}] has no valid {nameof(ICompileEntity)}!");
        }

        private readonly ICoreObjectAccess m_CoreObjectAccess;
    }
}
