namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// A implementation of different reflection methods for easier use.
    /// </summary>
    public static class FailsafeReflectionHelper
    {
        /// <summary>
        /// Gets a non public field of a given object.
        /// </summary>
        /// <typeparam name="T">Return type.</typeparam>
        /// <param name="obj">The object.</param>
        /// <param name="name">Name of the field.</param>
        /// <returns>Value of the field of type <typeparamref name="T"/>.</returns>
        public static T GetPrivateField<T>(this object obj, string name)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The lookup walks up the base types, so a private field declared on an ancestor is
            // found as well. A null result means no type in the chain, up to but not including
            // object, declares the name.
            var field = GetFieldInfo(obj.GetType(), name);
            if (field == null)
            {
                throw new InvalidOperationException(string.Format("Field: {0} not found on type: {1}", name, obj.GetType()));
            }

            // The cast throws InvalidCastException when the stored value is not a T. A null value
            // can only be cast when T is a reference or nullable type.
            return (T)field.GetValue(obj);
        }

        /// <summary>
        /// Sets a static property on a given type.
        /// </summary>
        /// <param name="type">The type on which the property is defined.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The value that will be set.</param>
        public static void SetStaticProperty(Type type, string propertyName, object propertyValue)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            // Only the given type is searched, not its base types. Both public and non-public
            // statics are matched.
            var getPrivatePropertyInfo = type.GetProperty(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (getPrivatePropertyInfo == null)
            {
                throw new InvalidOperationException($"Static property '{propertyName}' not found on type '{type.FullName}'.");
            }

            // Passing nonPublic: true also accepts a private or internal setter, so a property
            // with a public getter and a hidden setter can still be written.
            var setMethod = getPrivatePropertyInfo.GetSetMethod(nonPublic: true);
            if (setMethod == null)
            {
                throw new InvalidOperationException($"Static property '{propertyName}' on type '{type.FullName}' has no setter.");
            }

            setMethod.Invoke(null, new object[] { propertyValue });
        }

        private static T Construct<T>(Type[] paramTypes, object[] paramValues)
        {
            // Only non-public instance constructors are searched. If no constructor matches
            // paramTypes, GetConstructor returns null and the Invoke call throws
            // NullReferenceException.
            return (T)typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, paramTypes, null).Invoke(paramValues);
        }

        /// <summary>
        /// Retrieves and calls the constructor of a specified type.
        /// </summary>
        /// <typeparam name="T">The type of the constructor that will be called.</typeparam>
        /// <returns>Instance of object.</returns>
        public static T Construct<T>()
        {
            // The empty type array selects the parameterless constructor. A null argument array is
            // accepted by Invoke for a constructor that takes no parameters.
            return Construct<T>(new Type[0], null);
        }

        /// <summary>
        /// Gets a field info defined on a specified type.
        /// </summary>
        /// <param name="type">The type on which the field is defined.</param>
        /// <param name="name">Name of the field.</param>
        /// <returns>Field info of the given field.</returns>
        public static FieldInfo GetFieldInfo(Type type, string name)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Reaching object ends the recursion and means the field was not found. Callers turn
            // the null into their own exception.
            if (type == typeof(object))
            {
                return null;
            }

            // BindingFlags.Public is not set, so a public field is never returned by this lookup.
            var fieldInfo = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static);
            if (fieldInfo != null)
            {
                return fieldInfo;
            }

            // BaseType is never null here, because every class chain ends at object, which the
            // check above stops at first.
            return GetFieldInfo(type.BaseType, name);
        }

        private static MethodInfo GetMethodInfo(Type type, string methodName)
        {
            if (type == typeof(object))
            {
                return null;
            }

            // Public methods are not matched here. If a type has overloads with the same name,
            // GetMethod throws AmbiguousMatchException instead of moving on to the base type.
            var methodInfo = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static);
            if (methodInfo != null)
            {
                return methodInfo;
            }

            return GetMethodInfo(type.BaseType, methodName);
        }

        private static PropertyInfo GetPropertyInfo(Type type, string name, bool checkWriteProperty = false)
        {
            if (type == typeof(object))
            {
                return null;
            }

            // IgnoreCase is set, so the property name is matched without regard to case. Unlike
            // the field and method lookups, public properties are included.
            var propertyInfo = type.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);

            if (propertyInfo != null)
            {
                // When a writable property is required, a read-only match does not stop the
                // search. The base types are searched next, where a writable declaration may
                // exist.
                if ((checkWriteProperty && propertyInfo.CanWrite) || !checkWriteProperty)
                {
                    return propertyInfo;
                }
            }

            return GetPropertyInfo(type.BaseType, name, checkWriteProperty);
        }

        /// <summary>
        /// Creates an instance for a type <typeparamref name="T"/> which has private constructor by the specified constructor parameters.
        /// </summary>
        /// <typeparam name="T">The type that shall be instanciated.</typeparam>
        /// <param name="parameter">The parameter that shall be used to instanciate the areg object.</param>
        /// <returns>The instance of type <typeparamref name="T"/>.</returns>
        public static T CreatePrivateInstance<T>(params object[] parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // The constructor is chosen from the runtime types of the arguments. A null argument
            // makes t.GetType() throw, and a parameter declared as a base type or interface is not
            // matched. With no matching constructor, GetConstructor returns null.
            return (T)typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameter.Select(t => t.GetType()).ToArray(), null).Invoke(parameter);
        }

        /// <summary>
        /// Sets a non public field of a given object.
        /// </summary>
        /// <param name="baseObject">The object.</param>
        /// <param name="objectToSet">The value that will be set.</param>
        /// <param name="fieldName">Name of the field.</param>
        public static void SetPrivateField(object baseObject, object objectToSet, string fieldName)
        {
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject");
            }

            var field = GetFieldInfo(baseObject.GetType(), fieldName);

            if (field == null)
            {
                throw new InvalidOperationException(string.Format("Field: {0} not found on type: {1}", fieldName, baseObject.GetType()));
            }

            field.SetValue(baseObject, objectToSet);
        }

        /// <summary>
        /// Sets a non public static field of a given object.
        /// </summary>
        /// <param name="type">The object type.</param>
        /// <param name="objectToSet">The value that will be set.</param>
        /// <param name="fieldName">Name of the field.</param>
        public static void SetPrivateStaticField(Type type, object objectToSet, string fieldName)
        {
            // A null type is passed on to GetFieldInfo, which throws ArgumentNullException.
            var field = GetFieldInfo(type, fieldName);

            if (field == null)
            {
                throw new InvalidOperationException(string.Format("Field: {0} not found on type: {1}", fieldName, type));
            }

            // The null target is only valid for a static field. An instance field found here would
            // make SetValue throw.
            field.SetValue(null, objectToSet);
        }

        /// <summary>
        /// Initializes the static utilities wrapper.
        /// </summary>
        /// <typeparam name="T">Type of the class that contains the singleton instance.</typeparam>
        /// <typeparam name="TU">The type of the stub object.</typeparam>
        /// <param name="wrapperStub">The wrapper stub.</param>
        public static void InitializeStaticUtilitiesWrapper<T, TU>(TU wrapperStub)
        {
            // Replaces the private static singleton of T with the stub, so later static calls
            // through T are routed to it. The field name must match the declaration in T exactly.
            SetPrivateStaticField(typeof(T), wrapperStub, "s_StaticSingletonInstance");
        }

        /// <summary>
        /// Sets a non public auto propertyof a given object.
        /// </summary>
        /// <param name="baseObject">The object.</param>
        /// <param name="objectToSet">The value that will be set.</param>
        /// <param name="propertyName">Name of the property.</param>
        public static void SetPrivateAutoProperty(object baseObject, object objectToSet, string propertyName)
        {
            // The C# compiler names the backing field of an auto-property "<Name>k__BackingField".
            // For example, "Value" becomes "<Value>k__BackingField". Setting that field also works
            // for a property that has no setter.
            SetPrivateField(baseObject, objectToSet, string.Format("<{0}>k__BackingField", propertyName));
        }

        /// <summary>
        /// Sets a non public property of a given object.
        /// </summary>
        /// <param name="baseObject">The object.</param>
        /// <param name="objectToSet">The value that will be set.</param>
        /// <param name="propertyName">Name of the property.</param>
        public static void SetPrivateProperty(object baseObject, object objectToSet, string propertyName)
        {
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject");
            }

            var prop = GetPropertyInfo(baseObject.GetType(), propertyName, true);

            if (prop == null)
            {
                throw new InvalidOperationException(string.Format("Property: {0} not found on type: {1}", propertyName, baseObject.GetType()));
            }

            prop.SetValue(baseObject, objectToSet, null);
        }

        /// <summary>
        /// Gets a non public method of a given object and invokes the method.
        /// </summary>
        /// <param name="baseObject">The object.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="parameters">Optional parameters that will be passed to the method.</param>
        public static void CallPrivateMethod(object baseObject, string methodName, params object[] parameters)
        {
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject");
            }

            CallPrivateMethod(baseObject.GetType(), baseObject, methodName, parameters);
        }

        /// <summary>
        /// Gets a non public method of a given object and invokes the method.
        /// </summary>
        /// <param name="type">The object type.</param>
        /// <param name="baseObject">The object.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="parameters">Optional parameters that will be passed to the method.</param>
        public static void CallPrivateMethod(Type type, object baseObject, string methodName, params object[] parameters)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Unlike GetMethodInfo, this lookup includes public methods. If the method is missing
            // from the whole chain, the call does nothing and no exception is thrown.
            var methodInfo = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (methodInfo != null)
            {
                // For a static method, baseObject is ignored. The method's return value is
                // discarded.
                methodInfo.Invoke(baseObject, parameters);
            }
            else
            {
                if (type.BaseType != null)
                {
                    CallPrivateMethod(type.BaseType, baseObject, methodName, parameters);
                }
            }
        }

        /// <summary>
        /// Gets a non public method of a given object and invokes the method.
        /// </summary>
        /// <param name="baseObject">The object.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="outParameter">Return parameter that are marked as out parameters.</param>
        /// <param name="parameters">Optional parameters that will be passed to the method.</param>
        /// <returns>The return value of the method.</returns>
        public static object CallPrivateOutMethodWithReturnValue(object baseObject, string methodName, IList<object> outParameter, params object[] parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            var listOfOutParameterIndexes = new List<int>();
            var method = GetMethodInfoInternal(baseObject, methodName);

            if (outParameter != null)
            {
                //// Cache the out parameter indexes
                int currentIndex = 0;

                // Records the positions of the out parameters, for example 1 and 3 for (int a, out
                // x, int b, out y). After the call their values are read back from the same slots.
                foreach (var paramInfo in method.GetParameters())
                {
                    if (paramInfo.IsOut)
                    {
                        listOfOutParameterIndexes.Add(currentIndex);
                    }

                    currentIndex++;
                }
            }

            // Invoke writes the out and ref results back into the parameters array itself. That is
            // why the cached indexes are read from this array after the call.
            var returnValue = method.Invoke(baseObject, parameters);

            if (outParameter != null)
            {
                foreach (var cachedIndex in listOfOutParameterIndexes)
                {
                    // Values are appended in the order of the parameters, and the list is not
                    // cleared first. The array must have one slot for every method parameter, or
                    // the indexing fails.
                    outParameter.Add(parameters[cachedIndex]);
                }
            }

            return returnValue;
        }

        private static MethodInfo GetMethodInfoInternal(object baseObject, string methodName)
        {
            // A null baseObject is not checked, so it throws NullReferenceException here.
            var methodInfo = GetMethodInfo(baseObject.GetType(), methodName);

            if (methodInfo == null)
            {
                throw new InvalidOperationException(string.Format("Method: {0} not found on type: {1}", methodName, baseObject.GetType()));
            }

            return methodInfo;
        }

        /// <summary>
        /// Call the private method with return value.
        /// </summary>
        /// <param name="baseObject">The base type.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <returns>The return value.</returns>
        public static object CallPrivateMethodWithReturnValue(object baseObject, string methodName, params object[] parameters)
        {
            return GetMethodInfoInternal(baseObject, methodName).Invoke(baseObject, parameters);
        }

        /// <summary>
        /// Gets the private event from the given object.
        /// </summary>
        /// <typeparam name="T">The Eventtype which shall be returned.</typeparam>
        /// <param name="thisObject">The string.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>Retuns the eventHandler.</returns>
        // ReSharper disable once UnusedMember.Global
        public static T GetPrivateEventHandler<T>(object thisObject, string methodName)
        {
            if (thisObject == null)
            {
                throw new ArgumentNullException("thisObject");
            }

            var method = GetMethodInfo(thisObject.GetType(), methodName);

            if (method == null)
            {
                throw new InvalidOperationException(string.Format("Method: {0} not found on type: {1}", methodName, thisObject.GetType()));
            }

            // T must be a delegate type whose signature matches the method. Otherwise
            // CreateDelegate throws ArgumentException.
            var retVal = Delegate.CreateDelegate(typeof(T), thisObject, method);

            return (T)((object)retVal);
        }

        /// <summary>
        /// Gets a private property on a given object.
        /// </summary>
        /// <typeparam name="T">The Return type of the property.</typeparam>
        /// <param name="obj">The object.</param>
        /// <param name="name">Name of the property.</param>
        /// <returns>The value.</returns>
        // ReSharper disable once UnusedMember.Global
        public static T GetPrivateProperty<T>(this object obj, string name)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            var prop = GetPropertyInfo(obj.GetType(), name);

            if (prop == null)
            {
                throw new InvalidOperationException(string.Format("Property: {0} not found on type: {1}", name, obj.GetType()));
            }

            return (T)prop.GetValue(obj, null);
        }
    }
}
