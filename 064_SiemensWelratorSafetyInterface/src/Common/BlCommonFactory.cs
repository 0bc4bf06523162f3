/*
 * Wraps language idents and access objects in failsafe wrapper objects. CreateFailsafeIdent and
 * TryCreateFailsafeIdent resolve an object factory and a device setting from the service
 * container, convert the ident's parent block into an offline block, and pass all of it to
 * CreateIdentWrapper. CreateIdentWrapper walks an ordered list of predicate/creator pairs and uses
 * the first pair whose predicate accepts the ident. The rule list, the upload regeneration service
 * and the syntax check are built or resolved on first use and then cached in fields of the factory
 * instance. Each wrapper receives the factory itself, so it can call back into it.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Httree.DOLExternal.Tree;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.Interfaces.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.Block.Structure;
using Siemens.Welrator.Lang.Platform.DOLExternal.Block.Structure.Parameter;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces.TypesSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.BlockInterface.BaseTypes;
using Siemens.Welrator.Safety.Interface.BlockInterface.FailsafePreLFactory;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Common.SafetyAdministration;
using Siemens.Welrator.Safety.Interface.DeviceTypeFolder;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Modelling;
using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;
using Siemens.Welrator.Safety.Interface.SyntaxCheck;
using Siemens.Welrator.Safety.Model.Common.PrincipleObjects;
using Siemens.Welrator.Safety.Model.FOM.Enums;

using IServiceContainer = global::Siemens.Welrator.Safety.Interface.ServiceContainer.IServiceContainer;

namespace Siemens.Welrator.Safety.Interface.Common
{
    /// <summary>
    /// The common factory contains global services which will be exchanged during worklike changes
    ///  like open project, close project, etc.
    /// To make the entire factory stateless as much as possible, such services should reside in the
    /// common factory.
    /// </summary>
    internal class BlCommonFactory : AbstractFactory, IBlCommonFactory
    {
        /// <summary>
        /// Null until the OfflineDataBasedUploadRegenerationService property is first read; after
        /// that it holds the resolved service for the life of this factory.
        /// </summary>
        private IOfflineDataBasedUploadRegenerationService m_OfflineDataBasedUploadRegenerationService = null;
        /// <summary>
        /// Holds the resolved IFailsafeSyntaxCheck, stored through the general syntax check
        /// interface; filled lazily by the SyntaxCheck property.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck m_SyntaxCheck = null;

        /// <summary>
        /// Ordered predicate/creator pairs, built once by GetCreationRules on first access through
        /// CreationRules.
        /// </summary>
        private IEnumerable<Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>> m_CreationRules;

        public BlCommonFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Maps three service interfaces to their keys so later Resolve calls can find them;
        /// IFailsafeObjectFactory and IBlockInterfaceFactory, which are also resolved in this
        /// class, are not registered here.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IOfflineDataBasedUploadRegenerationService>(Dlcs.OfflineDataBasedUploadRegenerationService);

            Register<IFailsafeSyntaxCheck>(Dlcs.FailsafeSyntaxCheck);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        /// <summary>
        /// Resolves on first read and caches; if Resolve returns null, the next read tries again
        /// because the null check still succeeds.
        /// </summary>
        private IOfflineDataBasedUploadRegenerationService OfflineDataBasedUploadRegenerationService
        {
            get
            {
                if (m_OfflineDataBasedUploadRegenerationService == null)
                {
                    m_OfflineDataBasedUploadRegenerationService = Resolve<IOfflineDataBasedUploadRegenerationService>();
                }
                return m_OfflineDataBasedUploadRegenerationService;
            }
        }

        /// <summary>
        /// Resolves the failsafe syntax check once and hands it out as the general interface; only
        /// the global access, multi-instance global access and interface access wrappers receive
        /// it.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck SyntaxCheck
        {
            get
            {
                if (m_SyntaxCheck == null)
                {
                    m_SyntaxCheck = Resolve<IFailsafeSyntaxCheck>();
                }
                return m_SyntaxCheck;
            }
        }

        /// <summary>
        /// There is no null check: a null ident throws at ident.IdentManager before any creation
        /// rule runs, so callers that may hold null should use TryCreateFailsafeIdent. The object
        /// factory and device setting are resolved again on every call and not cached.
        /// </summary>
        public IIdentWrapper CreateFailsafeIdent(IIdent ident)
        {
            IFailsafeObjectFactory foFactory = Resolve<IFailsafeObjectFactory>();
            IOfflineBlockBase identBlock = foFactory.Create<IOfflineBlockBase>(ident.IdentManager.ParentBlock);
            IFailsafeDevSetting failsafeDevSetting = Resolve<IFailsafeDevSetting>();
            return CreateIdentWrapper(ident, identBlock, foFactory, failsafeDevSetting);
        }

        /// <summary>
        /// Returns false, with identWrapper null, only for a null ident; any non-null ident matches
        /// at least the final catch-all rule, so the method returns true unless a creator throws.
        /// </summary>
        public bool TryCreateFailsafeIdent(IIdent ident, out IIdentWrapper identWrapper)
        {
            identWrapper = null;
            if (ident != null)
            {
                IFailsafeObjectFactory foFactory = Resolve<IFailsafeObjectFactory>();
                IOfflineBlockBase identBlock = foFactory.Create<IOfflineBlockBase>(ident.IdentManager.ParentBlock);
                IFailsafeDevSetting failsafeDevSetting = Resolve<IFailsafeDevSetting>();
                identWrapper = CreateIdentWrapper(ident, identBlock, foFactory, failsafeDevSetting);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does not go through the creation rules or any resolved service; the access object is
        /// wrapped directly.
        /// </summary>
        public IAccessObjectWrapper CreateAccessObjectWrapper(IAccessObject accessObject)
        {
            return new AccessObjectWrapper(accessObject);
        }

        /// <summary>
        /// This holds a list of functor which creates the corresponding ident for this
        /// </summary>
        private IEnumerable<Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>> CreationRules
        {
            // Built on the first read and reused afterwards, so the list is created at most once
            // per factory instance unless GetCreationRules returns null.
            get
            {
                if (m_CreationRules == null)
                {
                    m_CreationRules = GetCreationRules();
                }
                return m_CreationRules;
            }
        }

        /// <summary>
        /// This is not stateless
        /// </summary>
        private IEnumerable<Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>> GetCreationRules()
        {
            // The creators are method groups bound to this instance, which is why the list belongs
            // to one factory. The first matching predicate wins, so narrower tests must precede
            // broader ones. For example, a global access whose type class is DataBlock passes the
            // second rule before it reaches the plain IGlobalAccess rule; an AufDB block with
            // TypeOfDB InstanceDB is taken by the fifth rule before the sixth; an interface access
            // that is also IMultInstAccess is skipped by the fourth rule and can reach the
            // IMultInstAccess rule. The final rule accepts every non-null ident.
            return new List<Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>>()
            {
                // Attention: Be careful about the order in which the pairs are added!!
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is ISimpleAccess, CreateSimpleAccessWrapper),
                // Multi instance info contains a global access
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => (t as IGlobalAccess) !=null && (((IOperand)t).Type.TypeClass == TypeClass.DataBlock || ((IOperand)t).Type.TypeClass == TypeClass.Instance), CreateCalledGlobalAccessMultiInstanceWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IGlobalAccess, CreateGlobalAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IInterfaceAccess && !(t is IMultInstAccess), CreateInterfaceAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => (t as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock) != null && (((IDBBlock)t).TypeOfDB == DatablockType.InstanceDB || ((IDBBlock)t).TypeOfDB == DatablockType.MultiInstanceDB), CreateCalledSingleInstanceAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock, CreateAufDBBlockAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IDBBlock,  CreateDBBlockAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IMultInstAccess, CreateMultiInstanceAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IFCBlock, CreateFCBlockWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IConstant, CreateConstantAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is ICodeBlockOperand, CreateCodeBlockAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t is IInstruction, CreateLibBlockAccessWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t =>  t is ILabel, CreateLabelWrapper),
                new Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>>(t => t != null, CreateUnknownIdentWrapper)
            };
        }

        /// <summary>
        /// Tests each predicate in list order and returns the creator's result for the first hit. A
        /// null ident fails every predicate, because the type tests and the as-casts yield false
        /// for null and the last rule requires non-null, so only a null ident reaches the exception
        /// below.
        /// </summary>
        private IIdentWrapper CreateIdentWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            foreach (Tuple<Predicate<IIdent>, Func<IIdent, IOfflineBlockBase, IFailsafeObjectFactory, IFailsafeDevSetting, IIdentWrapper>> cr in CreationRules)
            {
                if (cr.Item1(ident))
                {
                    return cr.Item2(ident, identBlock, failsafeObjectFactory, failsafeDevSetting);
                }
            }
            throw new ArgumentException("Tried to create an IdentWrapper with a null-ident");
        }

        /// <summary>
        /// This creator and the constant creator are the only ones that pass the upload
        /// regeneration service on to their wrapper.
        /// </summary>
        private IIdentWrapper CreateSimpleAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new SimpleAccessWrapper((ISimpleAccess)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this, OfflineDataBasedUploadRegenerationService);
        }

        /// <summary>
        /// Resolves the block interface factory on each call and hands the cached syntax check to
        /// the wrapper.
        /// </summary>
        private IIdentWrapper CreateGlobalAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            IBlockInterfaceFactory bfactory = Resolve<IBlockInterfaceFactory>();
            return new GlobalAccessWrapper((IGlobalAccess)ident, identBlock, failsafeObjectFactory, bfactory, SyntaxCheck, failsafeDevSetting, this);
        }

        /// <summary>
        /// Takes the same arguments as the plain global access wrapper but builds a different
        /// class. It is chosen only for global accesses whose operand type class is DataBlock or
        /// Instance.
        /// </summary>
        private IIdentWrapper CreateCalledGlobalAccessMultiInstanceWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            IBlockInterfaceFactory bfactory = Resolve<IBlockInterfaceFactory>();
            return new CalledGlobalAccessMultiInstanceInfo((IGlobalAccess)ident, identBlock, failsafeObjectFactory, bfactory, SyntaxCheck, failsafeDevSetting, this);
        }

        /// <summary>
        /// Reached only for interface accesses that are not also IMultInstAccess, because the
        /// predicate excludes those.
        /// </summary>
        private IIdentWrapper CreateInterfaceAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new InterfaceAccessWrapper((IInterfaceAccess)ident, identBlock, failsafeObjectFactory, Resolve<IBlockInterfaceFactory>(), SyntaxCheck, failsafeDevSetting, this);
        }

        /// <summary>
        /// Used for AufDB blocks of type InstanceDB or MultiInstanceDB. The ident is cast to
        /// ITypeOperand, and IFailsafeObjectFactory is resolved from the container rather than
        /// taken from the passed parameter.
        /// </summary>
        private IIdentWrapper CreateCalledSingleInstanceAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new CalledSingleInstanceInfo((ITypeOperand)ident, identBlock, Resolve<IFailsafeObjectFactory>(), failsafeDevSetting, this);
        }

        /// <summary>
        /// Receives IDBBlock idents that are not AufDB blocks, since the rule before this one
        /// already takes every AufDB block.
        /// </summary>
        private IIdentWrapper CreateDBBlockAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new DBBlockAccessWrapper((IDBBlock)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }

        /// <summary>
        /// Gets AufDB blocks whose TypeOfDB is neither InstanceDB nor MultiInstanceDB; those two
        /// kinds are handled by the called single instance rule before this one.
        /// </summary>
        private IIdentWrapper CreateAufDBBlockAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new AufDbAccessWrapper((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }

        /// <summary>
        /// As with the called single instance creator, resolves IFailsafeObjectFactory from the
        /// container rather than using the passed parameter.
        /// </summary>
        private IIdentWrapper CreateMultiInstanceAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new CalledMultiInstanceInfo((IMultInstAccess)ident, identBlock, Resolve<IFailsafeObjectFactory>(), failsafeDevSetting, this);
        }

        /// <summary>
        /// Handles IConstant idents that no earlier rule matched, and also passes the upload
        /// regeneration service to the wrapper.
        /// </summary>
        private IIdentWrapper CreateConstantAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new ConstantWrapper((IConstant)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this, OfflineDataBasedUploadRegenerationService);
        }

        /// <summary>
        /// Gets code block operands that no earlier rule claimed, for example ones that are not FC
        /// blocks.
        /// </summary>
        private IIdentWrapper CreateCodeBlockAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new UserBlockCallWrapper((ICodeBlockOperand)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }

        /// <summary>
        /// The parent block is cast to IFBlock, so this creator only succeeds when the ident's
        /// parent block converts to that type; otherwise the cast throws InvalidCastException.
        /// </summary>
        private IIdentWrapper CreateLibBlockAccessWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new LibBlockCallWrapper((IInstruction)ident, (IFBlock)identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }

        /// <summary>
        /// Wraps ILabel idents that no earlier rule in the list matched.
        /// </summary>
        private IIdentWrapper CreateLabelWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new LabelWrapper((ILabel)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }

        /// <summary>
        /// Catch-all for any non-null ident that no earlier rule matched; the ident is passed on
        /// uncast.
        /// </summary>
        private IIdentWrapper CreateUnknownIdentWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new UnknownIdentWrapper(ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }

        /// <summary>
        /// Its rule comes before the code block operand rule, so an FC block that is also a code
        /// block operand gets this wrapper.
        /// </summary>
        private IIdentWrapper CreateFCBlockWrapper(IIdent ident, IOfflineBlockBase identBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            return new CalledFCInfo((IFCBlock)ident, identBlock, failsafeObjectFactory, failsafeDevSetting, this);
        }
    }
}
