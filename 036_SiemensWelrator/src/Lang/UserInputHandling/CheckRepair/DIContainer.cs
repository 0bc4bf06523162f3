/*
 * Builds the check objects for the check-and-repair pass and hands them out in lookups keyed by
 * core-object type. The public DIContainer only wraps a private container. That private container
 * implements every check's IServices interface and passes itself to each check it creates. As a
 * result, all checks share one model helper and one XML helper, plus the logger and mode of the
 * caller's services. Lookups and helpers are built on first access and then cached. Logger and
 * Mode are forwarded on every read rather than stored.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System;
   using System.Linq;
   using Automation.ObjectFrame;
   using Automation.ObjectFrame.Meta;
   using PlcLanguages.BlockLogic;
   using BlockHandling.DOLExternal;

   /// <summary>Responsible for creating a graph of service objects.</summary>
   public sealed class DIContainer
   {
      #region Interfaces

      /// <summary>Provides services and data to finalize dependency injection.</summary>
      public interface IServices
      {
         /// <summary>Gets the logger to use for logging found unwanted characters.</summary>
         IInvalidCharsLogger Logger { get; }
         /// <summary>Gets the current mode.</summary>
         Mode Mode { get; }
      }

      #endregion

      #region Construction and Destruction

      /// <summary>
      /// Fails fast on null so the private container can forward Logger and Mode without further
      /// tests.
      /// </summary>
      public DIContainer(IServices services)
      {
         if (services == null)
            throw new ArgumentNullException(nameof(services));

         m_Container = new PrivateDIContainer(services);
      }

      #endregion

      #region Properties

      /// <summary>
      /// Built on first access; several checks can sit under one TypeId, kept in the order they
      /// were registered.
      /// </summary>
      public ILookup<TypeId, IObjectCheck> ObjectChecks => m_Container.ObjectChecks;

      #endregion

      #region Non Public Classes

      /// <summary>
      /// One object serves as the services of all eleven listed interfaces; each check sees only
      /// the members its own interface declares.
      /// </summary>
      private class PrivateDIContainer :
         BrivobexCompileUnitCheck.IServices, CommonCompileUnitCheck.IServices, GraphCompileUnitCheck.IServices,
         CodeBlockCheck.IServices, StlCompileUnitCheck.IServices, FldCompileUnitCheck.IServices,
         CommonBlockCheck.IServices, BlockInterfaceCheck.IServices, IdentCheck.IServices,
         ModelHelper.IServices, EamtzTagCheck.IServices
      {
         #region Construction

         public PrivateDIContainer(IServices services)
         {
            if (services == null)
               throw new ArgumentNullException(nameof(services));

            m_Services = services;
         }

         #endregion

         /// <summary>
         /// The ?? caches the result: the first read builds the lookup, and later reads return the
         /// same instance.
         /// </summary>
         public ILookup<ProgrammingLanguage, ICompileUnitCheck> CompileUnitChecks =>
            m_CompileUnitChecks ?? (m_CompileUnitChecks = GetCompileUnitChecks());

         public ILookup<TypeId, IObjectCheck> ObjectChecks =>
            m_ObjectChecks ?? (m_ObjectChecks = GetObjectChecks());

         public IInvalidCharsLogger Logger => m_Services.Logger;
         public Mode Mode => m_Services.Mode;
         /// <summary>
         /// The model helper gets this container as its services, so it draws on the same logger
         /// and mode as the checks.
         /// </summary>
         public IModelHelper ModelHelper => m_ModelHelper ?? (m_ModelHelper = new ModelHelper(this));
         public IXmlHelper XmlHelper => m_XmlHelper ?? (m_XmlHelper = new XmlHelper());

         public IBlock GetBlockBL(ICoreObject blockCoreObject)
         {
            return IecplUtilities.TryGetBlockBL<IBlock>(blockCoreObject);
         }

         public IIECPLObject GetIecplObject(ICoreObject coreObject)
         {
            return IecplUtilities.GetIECPLObject(coreObject);
         }

         public string GetName(IIECPLObject iecplObject)
         {
            return IecplUtilities.GetExtendedName(iecplObject);
         }

         /// <summary>
         /// Forwards to IecplObjectFilter, which IdentCheck uses to skip objects of the block
         /// classes listed there.
         /// </summary>
         public bool IgnoreIecplObject(IIECPLObject iecplObject)
         {
            return IecplObjectFilter.IgnoreObject(iecplObject);
         }

         /// <summary>
         /// Each check is added under every TypeId in its Responsibilities. Lookup.Add appends, so
         /// checks that share a TypeId are all kept, in this order.
         /// </summary>
         private ILookup<TypeId, IObjectCheck> GetObjectChecks()
         {
            var result = new Lookup<TypeId, IObjectCheck>();

            IObjectCheck commonBlockCheck = new CommonBlockCheck(this);
            result.Add(commonBlockCheck.Responsibilities, commonBlockCheck);

            IObjectCheck blockInterfaceCheck = new BlockInterfaceCheck(this);
            result.Add(blockInterfaceCheck.Responsibilities, blockInterfaceCheck);

            IObjectCheck identCheck = new IdentCheck(this);
            result.Add(identCheck.Responsibilities, identCheck);

            IObjectCheck codeBlockCheck = new CodeBlockCheck(this);
            result.Add(codeBlockCheck.Responsibilities, codeBlockCheck);

            IObjectCheck eamtzTagCheck = new EamtzTagCheck(this);
            result.Add(eamtzTagCheck.Responsibilities, eamtzTagCheck);

            return result;
         }

         /// <summary>
         /// CommonCompileUnitCheck is registered first under every language except Unknown, so it
         /// heads the list for any language; for LAD, for example, the list starts with the common
         /// check and later includes FldCompileUnitCheck.
         /// </summary>
         private ILookup<ProgrammingLanguage, ICompileUnitCheck> GetCompileUnitChecks()
         {
            var result = new Lookup<ProgrammingLanguage, ICompileUnitCheck>();

            ICompileUnitCheck commonCheck = new CommonCompileUnitCheck(this);
            result.Add(commonCheck.Languages, commonCheck);

            ICompileUnitCheck stlCompileUnitCheck = new StlCompileUnitCheck(this);
            result.Add(stlCompileUnitCheck.Languages, stlCompileUnitCheck);

            ICompileUnitCheck brivobexCompileUnitCheck = new BrivobexCompileUnitCheck(this);
            result.Add(brivobexCompileUnitCheck.Languages, brivobexCompileUnitCheck);

            ICompileUnitCheck fldCompileUnitCheck = new FldCompileUnitCheck(this);
            result.Add(fldCompileUnitCheck.Languages, fldCompileUnitCheck);

            ICompileUnitCheck graphCompileUnitCheck = new GraphCompileUnitCheck(this);
            result.Add(graphCompileUnitCheck.Languages, graphCompileUnitCheck);

            return result;
         }

      #region Private fields

         private ILookup<ProgrammingLanguage, ICompileUnitCheck> m_CompileUnitChecks;
         private IModelHelper m_ModelHelper;
         private ILookup<TypeId, IObjectCheck> m_ObjectChecks;
         private IXmlHelper m_XmlHelper;
         /// <summary>
         /// The caller's services; Logger and Mode read through them on each access, so the checks
         /// always see the caller's current values.
         /// </summary>
         private readonly IServices m_Services;

      #endregion
      }

      #endregion

      #region Non Public Fields

      private readonly PrivateDIContainer m_Container;

      #endregion
   }
}
