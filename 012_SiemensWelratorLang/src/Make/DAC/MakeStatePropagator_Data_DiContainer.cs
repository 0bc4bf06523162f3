/*
 * Finds the elements of a software target whose make level is not None and returns their
 * make-dependency domain objects. The explicit interface method maps the target to its core object
 * and runs an object-frame query over it. For each element returned, it builds a domain entity id
 * from the element's id bytes and resolves that id through the dependency provider. Results are
 * produced with yield, so the argument check, the query and each lookup run only while the caller
 * enumerates.
 */
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.DAC;
using Siemens.Welrator.Lang.DAC.DiContainer;
using Siemens.Welrator.Lang.DAC.DiContainer.NullObject;
using Siemens.Welrator.Lang.Infrastructure.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Make.DAC
{
    /// <summary>
    /// Implementation of IMakeStatePropagator_Data_DiContainer
    /// </summary>
    internal class MakeStatePropagator_Data_DiContainer : IMakeStatePropagator_Data_DiContainer
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so later members use it without checks.
        /// </summary>
        private readonly IServices m_Services;

        /// <summary>
        /// Dependencies this class needs: object mapping, the working context, id creation, and the
        /// provider that resolves make-dependency domain objects.
        /// </summary>
        internal interface IServices
        {
            ICoreObjectMapper CoreObjectMapper { get; }

            Automation.Basics.IWorkingContext WorkingContext { get; }

            Automation.DomainObject.IDomainEntityIdFactory DomainEntityIdFactory { get; }

            Automation.DomainObject.IDomainObjectProvider SplMakeDependencyProvider { get; }
        }

        /// <summary>
        /// The only way to create an instance, since the constructor is private.
        /// </summary>
        public static IMakeStatePropagator_Data_DiContainer Create(IServices services)
        {
            return new MakeStatePropagator_Data_DiContainer(services);
        }

        /// <summary>
        /// Private constructor, object should only be instantiable via factory (in case it gets complex and requires special creation preparations)
        /// </summary>
        private MakeStatePropagator_Data_DiContainer(IServices services)
        {
            m_Services = services ?? throw new System.ArgumentNullException("services");
        }

        /// <inheritdoc/>
        IEnumerable<ISplMakeDependency> IMakeStatePropagator_Data_DiContainer.GetAllInconsistentElementsOfTarget(SwTarget.DOLExternal.ISplSwTarget splSwTarget)
        {
            // Because this method is an iterator, the check runs on the first MoveNext, not when
            // the method is called.
            if (splSwTarget == null) { throw new System.ArgumentNullException("splSwTarget"); }

            // If the mapper yields null here, the private query method throws
            // ArgumentNullException during enumeration.
            var splSwTargetCoreObject = m_Services.CoreObjectMapper.TryGetCoreObject(splSwTarget.EntityId.GetData());

            var makableElements = GetAllInconsistentElementsOfTarget(splSwTargetCoreObject);

            // The query enumerator is non-generic, so each item is cast to ICoreObject; an item of
            // another type would throw InvalidCastException.
            foreach (Automation.ObjectFrame.ICoreObject element in makableElements)
            {
                // The id pairs a fixed type name with the element's object id bytes, so each
                // element maps to exactly one id.
                var domainEntityId = m_Services.DomainEntityIdFactory.Create(m_Services.WorkingContext, "Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", element.Id.ToByteArray());
                var dataLegacyMakeState = m_Services.SplMakeDependencyProvider.TryGet(typeof(ISplMakeDependency), domainEntityId) as ISplMakeDependency;
                // A missing domain object ends the enumeration with an exception rather than being
                // skipped; items already yielded stay with the caller.
                if (dataLegacyMakeState == null) { throw new System.InvalidOperationException("ISplMakeDependency domainObject of element is null. This is unexpected. Element does not support this."); }
                yield return dataLegacyMakeState;
            }
        }

        /// <summary>
        /// Executes the query with PlcInconsistentMakeDataQueryDefinitions.
        /// </summary>
        private IEnumerable GetAllInconsistentElementsOfTarget(Automation.ObjectFrame.ICoreObject targetCoreObject)
        {
            if (targetCoreObject == null) { throw new ArgumentNullException("targetCoreObject"); }

            // Selects user data types, code blocks and data blocks that belong to the target and
            // have a make level other than None, sorted by block type; the target's runtime type
            // name is inserted so the FROM clause matches it.
            string queryString =
                "USING Siemens.Automation.ObjectFrame " +
                " USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.Lang.Model.Idents USING Siemens.Welrator.Lang.Model.Structures USING Siemens.Welrator.Lang.Model.OOP " +
                "SELECT" +
                " block.OBJECTS FROM OBJECTS (" +
                targetCoreObject.GetObjectType().FullName +
                ") target, " +
                " target->SWObjectsBelongingToMe<UserTypeData,CodeBlockData,DataBlockData> block" +
                " WHERE block.IMakeData.Level <> Enum(MakeLevel.None) " +
                " ORDER BY block.IGeneralBlockSourceData.BlockType";

            var cfContext = targetCoreObject.Context;
            var queryExpression = cfContext.CreateQuery(queryString);
            // The target is the single start object of the query, and the enumerator is returned
            // without being materialized.
            var enumerator = cfContext.GetQueryEnumerator(queryExpression, new Automation.ObjectFrame.ICoreObject[] { targetCoreObject });

            return enumerator;
        }
    }
}
