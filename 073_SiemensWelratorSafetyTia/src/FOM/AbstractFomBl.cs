/*
 * Turns source objects of type TFrom into fail-safe objects of a requested interface type, leaving
 * the lookup itself to subclasses through GetFailsafeObject. The Create methods throw when nothing
 * is built or the result does not implement T. The TryCreate methods report those same cases as
 * false or as an empty Option. The list methods loop over the single-object methods: Create stops
 * at the first failure, while TryCreateList keeps only the successes.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.FOM
{
    internal abstract class AbstractFomBl<TFrom> : IAbstractFailsafeObjectFactory<TFrom> where TFrom : class
    {
        /// <summary>
        /// Receives the requested type so a subclass can choose what to build; returning null means
        /// nothing could be built, which callers turn into an exception or a false result.
        /// </summary>
        protected abstract IFObject GetFailsafeObject(Type toType, TFrom obj);

        public T Create<T>(TFrom obj) where T : class, IFObject
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            IFObject failsafeObject = GetFailsafeObject(typeof(T), obj);
            if (failsafeObject == null)
            {
                throw new FailsafeNoBuilderFoundException("Cannot find a build for type: " + obj.GetType());
            }

            // A non-null result that does not implement T is rejected here rather than by an
            // invalid cast.
            if (!TryCast(failsafeObject, out T createdFailsafeObject))
            {
                throw new FomFailsafeObjectCreationException("Cannot cast: " + failsafeObject.GetType() + " to type: " + typeof(T));
            }
            return createdFailsafeObject;
        }

        public IEnumerable<T> Create<T>(IEnumerable<TFrom> objects) where T : class, IFObject
        {
            if (objects == null)
            {
                throw new ArgumentNullException(nameof(objects));
            }

            // Results are collected eagerly into a list, so any element that fails, including a
            // null element, throws before anything is returned.
            IList<T> retVal = new List<T>();
            foreach (TFrom element in objects)
            {
                retVal.Add(Create<T>(element));
            }

            return retVal;
        }

        public bool TryCreate<T>(TFrom obj, out T failsafeObject) where T : class, IFObject
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // Only FomFailsafeObjectCreationException becomes false here; any other exception from
            // GetFailsafeObject still reaches the caller.
            try
            {
                IFObject fomFailsafeObject = GetFailsafeObject(typeof(T), obj);
                if (fomFailsafeObject == null)
                {
                    failsafeObject = default(T);
                    return false;
                }

                return TryCast(fomFailsafeObject, out failsafeObject);
            }
            catch (FomFailsafeObjectCreationException)
            {
                failsafeObject = default(T);
                return false;
            }
        }

        public Option<T> TryCreate<T>(TFrom obj) where T : class, IFObject
        {
            return TryCreate<T>(obj, out T result) ? Option.Some(result) : Option.None<T>();
        }

        public IEnumerable<T> TryCreateList<T>(IEnumerable<TFrom> objects) where T : class, IFObject
        {
            if (objects == null)
            {
                throw new ArgumentNullException(nameof(objects));
            }

            IList<T> retVal = new List<T>();
            foreach (TFrom element in objects)
            {
                // Failed elements are skipped silently, so the result can be shorter than the
                // input; a null element still throws ArgumentNullException.
                if (TryCreate(element, out T result))
                {
                    retVal.Add(result);
                }
            }

            return retVal;
        }

        private bool TryCast<T>(IFObject failsafeObject, out T createdFailsafeObject) where T : IFObject
        {
            if (failsafeObject is T)
            {
                createdFailsafeObject = (T)failsafeObject;
                return true;
            }

            createdFailsafeObject = default(T);
            return false;
        }
    }
}
