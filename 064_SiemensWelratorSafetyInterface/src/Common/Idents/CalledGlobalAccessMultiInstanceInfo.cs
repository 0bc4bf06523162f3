/*
 * Describes a multi-instance call reached through a global access, reusing GlobalAccessWrapper for
 * the ident handling. The wrapped ident itself serves as the multi-instance access, and the called
 * block comes from the member's MultiInstanceBlock; the single-instance data block and FFunction
 * members throw InvalidOperationException.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// This class encapsulates multi instance calling via global access information within the ICODE hierarchy.
    /// </summary>
    internal class CalledGlobalAccessMultiInstanceInfo : GlobalAccessWrapper, ICalledInstanceInfo
    {
        public CalledGlobalAccessMultiInstanceInfo(IGlobalAccess ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IBlockInterfaceFactory blockInterfaceFactory, ISyntaxCheck syntaxCheck, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, blockInterfaceFactory, syntaxCheck, failsafeDevSetting, blCommonFactory) { }

        public bool IsMultiInstance => true;

        public ISimaticStorageExtended MultiInstanceAccess => IecplIdent;

        public IFInstanceDataBlock InstanceDataBlock
        {
            get { throw new System.InvalidOperationException("The called instance is of type global access multi instance. There is no single instance data block available."); }
        }

        /// <summary>
        /// A direct cast, so a member whose MultiInstanceBlock is not an IFBlock throws
        /// InvalidCastException here, whereas CalledMultiInstanceInfo uses an as-cast and yields
        /// null instead.
        /// </summary>
        public IFBlock MultiInstanceBlock => (IFBlock)Member.MultiInstanceBlock;

        public IFFunction FFunction
        {
            get { throw new System.InvalidOperationException("The called instance is of type global access multi instance. There is no fc block available."); }
        }

        /// <summary>
        /// Returns the same object as MultiInstanceBlock, so it has the same cast behaviour.
        /// </summary>
        public IFBlock CalledCodeBlock => MultiInstanceBlock;
    }
}
