/*
 * Adds the configured type binaries of a description's blocks to a loadable as type info. Instance
 * DBs, meaning DBs for which the RidService has a substitute object, are skipped. UDTs take their
 * binaries from the block interface; other blocks take the OMSP struct data of their loadable
 * binary and use the interface only when that data is absent. Each byte array is added in block
 * order and then list order, and the result is always success.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.DataTypes.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class TypeInfoLoadableTransformer : ILoadableTransformer<ILoadableContentDescription>
    {
        public bool IsResponsible(ILoadableContentDescription description)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            return true;
        }

        public IDataAccessResult Transform(ILoadableContentDescription description, ILoadableBuilder builder, ILoadableTransformatorContext context)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (context == null)
                throw new ArgumentNullException("context");

            foreach (IIECPLObject block in description.Blocks)
            {
                if (!IsInstanceDB(context, block))
                {
                    List<byte[]> configuredTypesBinaryFromBlock = GetConfiguredTypesBinaryFromBlock(block);
                    // A null list adds nothing for this block, and the loop goes on with the next
                    // one.
                    configuredTypesBinaryFromBlock?.ForEach(new Action<byte[]>(builder.AddTypeInfo));
                }
            }
            return DataAccessResult.Success();
        }

        private static bool IsInstanceDB(ILoadableTransformatorContext context, IIECPLObject iecplObject)
        {
            // Only DBs are checked for a substitute object; other block types never count as
            // instance DBs.
            return iecplObject.Blocktype == BlockClass.DB && context.RidService.GetDbSubstituteObject(iecplObject.CoreObject) != null;
        }

        private static List<byte[]> GetConfiguredTypesBinaryFromBlock(IIECPLObject block)
        {
            if (block.Kind == BlockKind.Udt)
            {
                return GetOMSpBinariesFromInterface(block);
            }
            IPlusLoadableBinaryBase loadableBinary = block.LoadableBinary as IPlusLoadableBinaryBase;
            // The interface is used when the binary is not an IPlusLoadableBinaryBase or its
            // struct data is null.
            return loadableBinary?.GetOmspStructData() ?? GetOMSpBinariesFromInterface(block);
        }

        private static List<byte[]> GetOMSpBinariesFromInterface(IIECPLObject offlineObject)
        {
            // Returns null when the interface is not an IBlockInterfaceOnline, so no type info is
            // added for that block.
            if (!(offlineObject?.BlockInterface is Siemens.Welrator.Lang.PLInternal.BlockInterface.IBlockInterfaceOnline dataManager))
                return null;
            return dataManager.GetOMSpBinaries();
        }
    }
}
