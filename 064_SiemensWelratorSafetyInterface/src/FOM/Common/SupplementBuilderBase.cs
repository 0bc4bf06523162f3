/*
 * Builds supplement objects around core objects in two layers. Build rejects null input,
 * supplement objects, and objects that are invalid or being deleted, then hands off to
 * BuildSupplementObject. The generic layer stores one build information value per builder.
 * UpdateBuildInfo must run first, and both CanBuild and BuildSupplementObject read what it stored;
 * until then CanBuild returns false and building throws.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Common
{
    public abstract class ConcreteSupplementBuilderBase<TDto> : SupplementBuilderBase, IFConcreteSupplementBuilder
    {
        /// <summary>
        /// Stays empty until UpdateBuildInfo runs, and each call replaces it, so it always holds
        /// the result for the object passed most recently there.
        /// </summary>
        private Option<TDto> m_BuildInfo;

        public abstract IEnumerable<Type> BaseInterfaceTypes { get; }

        protected abstract IFSupplementObject CreateInstance(IFObject fObject, TDto buildInfo);
        protected abstract Option<TDto> TryCreateBuildInformation(IFObject fobject);
        protected abstract bool CanBuildConcrete(IFObject fObject, TDto buildInfo);

        public Option<object> UpdateBuildInfo(IFObject fObject, Option<object> previousBuildInfo)
        {
            // A supplied previous value wins and is cast to TDto, which throws if it has another
            // type. Only when it is empty is TryCreateBuildInformation asked, and that result may
            // itself be empty. The value is returned boxed so it can be passed back later as
            // previousBuildInfo.
            m_BuildInfo = previousBuildInfo.Map(optBI => (TDto) optBI).Match(Option.Some, () => TryCreateBuildInformation(fObject));
            return m_BuildInfo.Map(bI => (object)bI);
        }

        protected sealed override IFSupplementObject BuildSupplementObject(IFObject fObject)
        {
            if (fObject == null)
            {
                throw new ArgumentNullException(nameof(fObject));
            }

            if (!CanBuild(fObject))
            {
                throw new FomFailsafeObjectCreationException(
                    $"Can not build suitable supplement object for object {fObject.Name}. " +
                    $"This builder is {GetType().FullName}." + Environment.NewLine +
                    $"To FOM-Supplement developers: Maybe a stage should have built the object?{Environment.NewLine}" +
                    $"To other developers: A common reason for this exception is that you wanted to get a FOM-Interface for a Core- or FOM-Object that, by its classification or properties, does not support the requested interface.");
            }

            // The stored value is whatever the last UpdateBuildInfo call produced; CanBuild has
            // just shown that it is present.
            return CreateInstance(fObject, m_BuildInfo.ValueOrThrow(null));
        }

        public bool CanBuild(IFObject fObject)
        {
            try
            {
                return m_BuildInfo.IsSome(out var buildInfo) && CanBuildConcrete(fObject, buildInfo);
            }
            catch (FomFailsafeObjectCreationException)
            {
                // Only this exception type counts as cannot-build; any other exception from
                // CanBuildConcrete reaches the caller.
                return false;
            }
        }
    }

    public abstract class SupplementBuilderBase : IFSupplementBuilder
    {
        public abstract IEnumerable<Type> InterfaceTypes { get; }

        protected abstract IFSupplementObject BuildSupplementObject(IFObject fobject);

        public IFSupplementObject Build(IFObject fobject)
        {
            if (fobject == null)
            {
                throw new ArgumentNullException(nameof(fobject));
            }

            if (fobject is IFSupplementObject)
            {
                throw new ArgumentException("fobject is a supplement object, but must be a core fom object.");
            }

            // When both conditions hold, the message reports the object as invalid rather than
            // deleted.
            if (!fobject.IsValid || fobject.IsDeleting)
            {
                throw new FomFailsafeObjectCreationException(
                    $"Object is {(!fobject.IsValid ? "is invalid" : "is deleted")}. " +
                    $"Can not build supplement interface. This builder is {GetType().FullName}.");
            }

            return BuildSupplementObject(fobject);
        }
    }
}
