using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Exceptions = Siemens.Welrator.Rse.Interfaces.Exceptions;

namespace Siemens.Welrator.Rse.Interfaces
{
    /// <summary>
    /// Provide functionality to create instances of classes for an interface.
    /// </summary>
    public class InstanceFactory
    {
        /// <summary>
        /// Holds the instance of this singleton class.
        /// </summary>
        private static readonly InstanceFactory m_Instance = InternInstanceFactory();

        /// <summary>
        /// Holds configuration information for all interfaces that should be instantiated.
        /// </summary>
        private Dictionary<Type, List<InterfaceConfigurationInformation>>
            m_InterfaceConfiguration;

        #region Internal classes

        /// <summary>
        /// Binds one set of interface types to exactly one factory, either a plain create method or
        /// a load-dlc method. The set is copied on construction, so later changes to the caller's
        /// list do not affect it.
        /// </summary>
        internal class InterfaceConfigurationInformation
        {
            /// <summary>
            /// List of interfaces that are supported by the class that is instantiated.
            /// </summary>
            private List<Type> m_ListOfInterfaces;
            /// <summary>
            /// Method to use to create an class instance.
            /// </summary>
            private CreateInstanceMethod m_CreateInstanceMethod;
            /// <summary>
            /// Method to use to create a class instance using a loaded dlc.
            /// </summary>
            private LoadDlcMethod m_LoadDlcMethode;

            /// <summary>
            /// Create an instance of this class.
            /// </summary>
            /// <param name="listOfInterfaces">List of interfaces for which to apply the factory method.</param>
            /// <param name="createInstanceMethod">Method that will be called to create an instance of the interface.</param>
            public InterfaceConfigurationInformation(List<Type> listOfInterfaces, CreateInstanceMethod createInstanceMethod)
            {
                // All constructor checks run before any field is assigned, so a rejected argument
                // never leaves a half-built entry.
                if (listOfInterfaces == null)
                    throw new ArgumentNullException("listOfInterfaces");
                if (createInstanceMethod == null)
                    throw new ArgumentNullException("createInstanceMethod");
                if (listOfInterfaces.Count == 0)
                    InstanceFactory.ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

                m_CreateInstanceMethod = createInstanceMethod;
                // Copying the list keeps ContainsInterfaces stable even if the caller reuses or
                // clears its own list afterwards.
                m_ListOfInterfaces = new List<Type>(listOfInterfaces);
            }
            /// <summary>
            /// Create an instance of this class.
            /// </summary>
            /// <param name="listOfInterfaces">List of interfaces for which to apply the factory method.</param>
            /// <param name="loadDlcMethod">Method that will be called to create an instance of the interface using a loaded dlc.</param>
            public InterfaceConfigurationInformation(List<Type> listOfInterfaces, LoadDlcMethod loadDlcMethod)
            {
                if (listOfInterfaces == null)
                    throw new ArgumentNullException("listOfInterfaces");
                if (loadDlcMethod == null)
                    throw new ArgumentNullException("loadDlcMethod");
                // An empty set could never be matched later, because lookup keys on the first
                // requested type, so it is rejected here.
                if (listOfInterfaces.Count == 0)
                    InstanceFactory.ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

                m_LoadDlcMethode = loadDlcMethod;
                m_ListOfInterfaces = new List<Type>(listOfInterfaces);
            }

            /// <summary>
            /// Set the method used to create an instance.
            /// </summary>
            /// <param name="createInstanceMethod">Method that will be called to create an instance of the interface.</param>
            public void SetCreateInstanceMethod(CreateInstanceMethod createInstanceMethod)
            {
                // Replaces only the create method. A load-dlc method set on the same entry stays,
                // so after this one entry can support both paths.
                if (createInstanceMethod == null)
                    throw new ArgumentNullException("createInstanceMethod");
                m_CreateInstanceMethod = createInstanceMethod;
            }
            /// <summary>
            /// Set the method used to create an instance.
            /// </summary>
            /// <param name="loadDlcMethode">Method that will be called to create an instance of the interface using a loaded dlc.</param>
            public void SetCreateInstanceMethod(LoadDlcMethod loadDlcMethode)
            {
                if (loadDlcMethode == null)
                    throw new ArgumentNullException("loadDlcMethode");
                m_LoadDlcMethode = loadDlcMethode;
            }

            /// <summary>
            /// Checks if the current config contains all given interfaces.
            /// </summary>
            /// <param name="interfaces">List of interfaces to check.</param>
            /// <returns>True if the config handles all given interfaces.</returns>
            public bool ContainsInterfaces(List<Type> interfaces)
            {
                // Returns false for a null or empty request. Order and duplicates in the request
                // do not matter, because each type is only tested for membership. The stored set
                // may hold more types than were asked for, so a superset entry matches too.
                bool contains = false;
                if (interfaces != null && interfaces.Count > 0)
                {
                    contains = true;
                    foreach (Type type in interfaces)
                    {
                        if (!m_ListOfInterfaces.Contains(type))
                        {
                            contains = false;
                            break;
                        }
                    }
                }

                return contains;
            }

            /// <summary>
            /// Create an instance of the requested interface
            /// </summary>
            /// <returns>Instance of the requested interface.</returns>
            public object CreateInstance()
            {
                object instance = null;
                // An entry registered only through a load-dlc method has no create method, so this
                // path throws instead of returning null.
                if (m_CreateInstanceMethod != null)
                {
                    instance = m_CreateInstanceMethod(m_ListOfInterfaces);
                }
                else
                {
                    InstanceFactory.ThrowInvalidOperationExceptionWithMessageCreateInstanceNotSupportedForThisTypeUseLoadDlc();
                }
                return instance;
            }

            /// <summary>
            /// Create an instance of the requested interface using the loaded dlc.
            /// </summary>
            /// <param name="workingContext">WorkingContext.</param>
            /// <returns>Instance of the requested interface.</returns>
            public object LoadDlc(IWorkingContext workingContext)
            {
                // No null check here. An entry built only with a create method has a null load-dlc
                // delegate, so this call throws NullReferenceException.
                return m_LoadDlcMethode(m_ListOfInterfaces, workingContext);
            }
        }

        #endregion

        #region Exception strings

        /// <summary>
        /// These messages are fixed developer texts and are marked not localizable on purpose.
        /// User-facing texts come from OutputMessageProvider.
        /// </summary>
        [Localizable(false)]
        private static string MessageListWasEmpty
        {
            get
            {
                return "List was empty!";
            }
        }
        [Localizable(false)]
        private static void ThrowArgumentExceptionWithMessageListWasEmpty(string nameOfArgument)
        {
            throw new ArgumentException(MessageListWasEmpty, nameOfArgument);
        }

        [Localizable(false)]
        private static string MessageCreateInstanceNotSupportedForThisTypeUseLoadDlc
        {
            get
            {
                return "Create instance not supported for this type.Use LoadDlc.";
            }
        }
        [Localizable(false)]
        private static void ThrowInvalidOperationExceptionWithMessageCreateInstanceNotSupportedForThisTypeUseLoadDlc()
        {
            throw new InvalidOperationException(MessageCreateInstanceNotSupportedForThisTypeUseLoadDlc);
        }

        #endregion

        #region Singleton

        private static InstanceFactory Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// Runs once during static initialisation, so the registry exists before any static method
        /// is first used.
        /// </summary>
        private static InstanceFactory InternInstanceFactory()
        {
            InstanceFactory instance = new InstanceFactory();
            return instance;
        }

        /// <summary>
        /// Create the instance factory.
        /// </summary>
        protected InstanceFactory()
        {
            // Maps each interface type to every entry whose set contains it. A set of N types
            // registered once is reachable under each of its N keys.
            m_InterfaceConfiguration = new Dictionary<Type, List<InterfaceConfigurationInformation>>();
        }

        #endregion

        /// <summary>
        /// Add the factory method that is used for the creation of any class that
        /// implements the given list of interfaces. The interfaces are used together
        /// to identify the requested object.
        /// </summary>
        /// <param name="listOfInterfaces">List of interfaces.</param>
        /// <param name="createInstanceMethod">Factory method used to create an instance.</param>
        public static void AddInstanceCreationMethodForInterfaces(Type[] listOfInterfaces, CreateInstanceMethod createInstanceMethod)
        {
            if (listOfInterfaces == null)
                throw new ArgumentNullException("listOfInterfaces");

            if (listOfInterfaces.Length == 0)
                ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

            if (createInstanceMethod == null)
                throw new ArgumentNullException("createInstanceMethod");

            List<InterfaceConfigurationInformation> configs;
            // The same set is registered under every member type as one shared entry, so a later
            // Replace call found through any key changes it for all keys.
            InterfaceConfigurationInformation newConfig = new InterfaceConfigurationInformation(
                            new List<Type>(listOfInterfaces), createInstanceMethod);
            foreach (Type type in listOfInterfaces)
            {
                if (Instance.m_InterfaceConfiguration.ContainsKey(type))
                {
                    configs = Instance.m_InterfaceConfiguration[type];
                }
                else
                {
                    configs = new List<InterfaceConfigurationInformation>();
                    Instance.m_InterfaceConfiguration.Add(type, configs);
                }
                // The new entry is put first under each listed type, so it wins the lookup while
                // earlier entries, including load-dlc entries and other sets, stay reachable.
                configs.Insert(0, newConfig);
            }
        }

        /// <summary>
        /// Add the factory method that is used for the creation of any class that
        /// implements the given interface.
        /// </summary>
        /// <param name="objectType">Interface the class has to implement.</param>
        /// <param name="createInstanceMethod">Factory method used to create an instance.</param>
        public static void AddInstanceCreationMethodForInterfaces(Type objectType, CreateInstanceMethod createInstanceMethod)
        {
            AddInstanceCreationMethodForInterfaces(new Type[] { objectType }, createInstanceMethod);
        }

        /// <summary>
        /// Add the factory method that is used for the creation of any class that
        /// implements the given list of interfaces using a loaded dlc.
        /// The interfaces are used together to identify the requested object.
        /// </summary>
        /// <param name="listOfInterfaces">List of interfaces.</param>
        /// <param name="loadDlcMethod">Factory method used to create an instance using a loaded dlc.</param>
        public static void AddLoadDlcMethodForInterfaces(Type[] listOfInterfaces, LoadDlcMethod loadDlcMethod)
        {
            if (listOfInterfaces == null)
                throw new ArgumentNullException("listOfInterfaces");

            if (listOfInterfaces.Length == 0)
                ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

            if (loadDlcMethod == null)
                throw new ArgumentNullException("loadDlcMethod");

            List<InterfaceConfigurationInformation> configs;
            // One shared entry for all member types, as in the create-method variant.
            InterfaceConfigurationInformation newConfig = new InterfaceConfigurationInformation(
                            new List<Type>(listOfInterfaces), loadDlcMethod);
            foreach (Type type in listOfInterfaces)
            {
                if (Instance.m_InterfaceConfiguration.ContainsKey(type))
                {
                    configs = Instance.m_InterfaceConfiguration[type];
                }
                else
                {
                    configs = new List<InterfaceConfigurationInformation>();
                    Instance.m_InterfaceConfiguration.Add(type, configs);
                }
                // Unlike the create-method variant, this appends. Earlier entries under the key
                // win during lookup, because the first match is taken.
                configs.Add(newConfig);
            }
        }

        /// <summary>
        /// Add the factory method that is used for the creation of any class that
        /// implements the given interface using a loaded dlc.
        /// </summary>
        /// <param name="type">Interface the class has to implement.</param>
        /// <param name="loadDlcMethod">Factory method used to create an instance using a loaded dlc.</param>
        public static void AddLoadDlcMethodForInterfaces(Type type, LoadDlcMethod loadDlcMethod)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            AddLoadDlcMethodForInterfaces(new Type[] { type }, loadDlcMethod);
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public static void DestroyInstance()
        {
            // Only clears the registrations. The singleton object itself stays and can be filled
            // again.
            RemoveAllMethodForInterfaces();
        }

        /// <summary>
        /// Create a new instance of a class that implements all given interfaces. The
        /// factory method for the given interfaces is used for the creation. The interfaces
        /// are searched in the order they are given. The first match is used for the creation.
        /// E.g. The INetPro object API interfaces (IRackEditor, IRackEditorTesting) are part
        /// of the more generic object API interfaces (IUserObject, IPersistentData, IClone,
        /// IDataSerializer. Thus the INetPro object API interfaces have to be given in first
        /// place.
        /// </summary>
        /// <example>object o = InstanceFactory.CreateInstance(new Type[] { typeof(IFolder), typeof(IUserObject) });</example>
        /// <example>object o = InstanceFactory.CreateInstance(new Type[] { typeof(IUserObject), typeof(IFolder) });</example>
        public static Object CreateInstance(Type[] listOfInterfaces)
        {
            if (listOfInterfaces == null)
                throw new ArgumentNullException("listOfInterfaces");

            if (listOfInterfaces.Length == 0)
                ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

            // The list is copied so the lookup cannot alter the caller's array.
            InterfaceConfigurationInformation configInfo = Instance.GetInterfaceConfigurationInformation(new List<Type>(listOfInterfaces));
            object newInstance = null;
            if (configInfo != null)
            {
                newInstance = configInfo.CreateInstance();
            }
            // A registered factory that returns null is reported the same way as having no
            // registration at all.
            if (newInstance == null)
            {
                StringBuilder message = new StringBuilder();
                foreach (Type type in listOfInterfaces)
                {
                    if (message.Length > 0)
                    {
                        message.Append(",");
                    }
                    message.Append(type.FullName);
                }
                throw new Exceptions.RseException(String.Format(CultureInfo.InvariantCulture, OutputMessageProvider.NoInstanceCreatedForGivenInterfaces, message.ToString()));
            }

            foreach (Type type in listOfInterfaces)
            {
                // Each requested interface is checked by full name on the actual object, so a
                // factory that returns an object missing one of them fails here rather than at the
                // caller's cast.
                if (newInstance.GetType().GetInterface(type.FullName) == null)
                {
                    throw new Exceptions.RseException(String.Format(CultureInfo.InvariantCulture, OutputMessageProvider.InterfaceInstanceNotCreated, type.FullName));
                }
            }

            return newInstance;
        }

        /// <summary>
        /// Create a new instance of a class that implements the given interface. The
        /// factory method for the given interface is used for the creation.
        /// </summary>
        public static Object CreateInstance(Type objectType)
        {
            if (objectType == null)
                throw new ArgumentNullException("objectType");

            return CreateInstance(new Type[] { objectType });
        }

        /// <summary>
        /// Load a dlc and create a new instance of a object that implements all given interfaces. The
        /// factory method for the given interfaces is used for the creation. The interfaces
        /// are searched in the order they are given. The first match is used for the creation.
        /// E.g. The INetPro object API interfaces (IRackEditor, IRackEditorTesting) are part
        /// of the more generic object API interfaces (IUserObject, IPersistentData, IClone,
        /// IDataSerializer. Thus the INetPro object API interfaces have to be given in first
        /// place.
        /// </summary>
        /// <example>object o = InstanceFactory.LoadDlc(new Type[] { typeof(IFolder), typeof(IUserObject) }, workingContext);</example>
        /// <example>object o = InstanceFactory.LoadDlc(new Type[] { typeof(IUserObject), typeof(IFolder) }, workingContext);</example>
        /// <param name="listOfInterfaces">List of <see cref="Type"/> the object has to implement.</param>
        /// <param name="workingContext">WorkingContext</param>
        /// <returns>Instance of the requested object.</returns>
        public static Object LoadDlc(Type[] listOfInterfaces, IWorkingContext workingContext)
        {
            if (listOfInterfaces == null)
                throw new ArgumentNullException("listOfInterfaces");

            if (listOfInterfaces.Length == 0)
                ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            InterfaceConfigurationInformation configInfo = Instance.GetInterfaceConfigurationInformation(new List<Type>(listOfInterfaces));
            object newInstance = null;
            if (configInfo != null)
            {
                newInstance = configInfo.LoadDlc(workingContext);
            }
            if (newInstance == null)
            {
                StringBuilder message = new StringBuilder();
                foreach (Type type in listOfInterfaces)
                {
                    if (message.Length > 0)
                    {
                        message.Append(",");
                    }
                    message.Append(type.FullName);
                }
                throw new Exceptions.RseException(String.Format(CultureInfo.InvariantCulture, OutputMessageProvider.NoInstanceCreatedForGivenInterfaces, message.ToString()));
            }

            foreach (Type type in listOfInterfaces)
            {
                if (newInstance.GetType().GetInterface(type.FullName) == null)
                {
                    throw new Exceptions.RseException(String.Format(CultureInfo.InvariantCulture, OutputMessageProvider.InterfaceInstanceNotCreated, type.FullName));
                }
            }

            return newInstance;
        }

        /// <summary>
        /// Load a dlc and create a new instance of a class that implements the given interface. The
        /// factory method for the given interface is used for the creation.
        /// </summary>
        /// <param name="objectType">Type of object the object has to implement.</param>
        /// <param name="workingContext">WorkingContext.</param>
        /// <returns>Instance of the requested object.</returns>
        public static Object LoadDlc(Type objectType, IWorkingContext workingContext)
        {
            if (objectType == null)
                throw new ArgumentNullException("objectType");
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            return LoadDlc(new Type[] { objectType }, workingContext);
        }

        /// <summary>
        /// Check if the factory contains a method to create an instance supporting this list of
        /// interface types.
        /// </summary>
        /// <returns>true, if a Method exists to create an instance</returns>
        public static bool ContainsMethodForInstanceCreation(Type[] listOfInterfaces)
        {
            if (listOfInterfaces == null)
                throw new ArgumentNullException("listOfInterfaces");

            if (listOfInterfaces.Length == 0)
                ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

            return Instance.GetInterfaceConfigurationInformation(new List<Type>(listOfInterfaces)) != null;
        }

        /// <summary>
        /// Get the configuration information for the factory method for the given list
        /// of interfaces. If only a subset of the given interfaces is handled by a known
        /// configuartion it will be returned.
        /// </summary>
        /// <param name="listOfInterfaces">List of interfaces.</param>
        /// <returns>Factory method configuration if known, otherwise null.</returns>
        private InterfaceConfigurationInformation GetInterfaceConfigurationInformation(List<Type> listOfInterfaces)
        {
            InterfaceConfigurationInformation ret = null;

            // Only the first requested type selects the bucket. So {IA,IB} and {IB,IA} can resolve
            // to different entries, which is why the more specific interface must come first.
            Type type = listOfInterfaces[0];
            if (m_InterfaceConfiguration.ContainsKey(type))
            {
                // Entries are tested in insertion order and the first one whose set includes every
                // requested type is returned.
                foreach (InterfaceConfigurationInformation config in m_InterfaceConfiguration[type])
                {
                    if (config.ContainsInterfaces(listOfInterfaces))
                    {
                        ret = config;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Replace the factory method that is used for the creation of any class that
        /// implements the given list of interfaces. If no instance creation method is
        /// given for this interfaces, Method will do the same as AddInstanceCreationMethodForInterfaces.
        /// The interfaces are used together to identify the requested object.
        /// </summary>
        /// <param name="listOfInterfaces">List of interfaces.</param>
        /// <param name="createInstanceMethod">Factory method used to create an instance.</param>
        public static void ReplaceMethodForInstanceCreation(Type[] listOfInterfaces, CreateInstanceMethod createInstanceMethod)
        {
            if (listOfInterfaces == null)
                throw new ArgumentNullException("listOfInterfaces");

            if (listOfInterfaces.Length == 0)
                ThrowArgumentExceptionWithMessageListWasEmpty("listOfInterfaces");

            if (createInstanceMethod == null)
                throw new ArgumentNullException("createInstanceMethod");

            // The entry found may be a superset registration. If so, its create method is swapped
            // for that larger set as well.
            InterfaceConfigurationInformation config = Instance.GetInterfaceConfigurationInformation(new List<Type>(listOfInterfaces));
            if (config == null)
            {
                AddInstanceCreationMethodForInterfaces(listOfInterfaces, createInstanceMethod);
                return;
            }
            config.SetCreateInstanceMethod(createInstanceMethod);
        }

        /// <summary>
        /// Replace the factory method that is used for the creation of any class that
        /// implements the given interface. If no instance creation method is
        /// given for this interfaces, Method will do the same as AddInstanceCreationMethodForInterfaces.
        /// </summary>
        /// <param name="objectType">Interface the class has to implement.</param>
        /// <param name="createInstanceMethod">Factory method used to create an instance.</param>
        public static void ReplaceMethodForInstanceCreation(Type objectType, CreateInstanceMethod createInstanceMethod)
        {
            ReplaceMethodForInstanceCreation(new Type[] { objectType }, createInstanceMethod);
        }

        /// <summary>
        /// Replace the LoadDlcMethod for an interface. If no method is given for this
        /// interface yet, it is added.
        /// </summary>
        /// <param name="interfaceToCreate">Interface the method will be replaced for.</param>
        /// <param name="loadDlcMethod">Method which will be used to replace the current one.</param>
        public static void ReplaceMethodForLoadDlc(Type interfaceToCreate, LoadDlcMethod loadDlcMethod)
        {
            if (interfaceToCreate == null)
                throw new ArgumentNullException("interfaceToCreate");
            if (loadDlcMethod == null)
                throw new ArgumentNullException("loadDlcMethod");

            // This looks up by a single type, so it can find and alter an entry registered for a
            // larger set.
            InterfaceConfigurationInformation config = Instance.GetInterfaceConfigurationInformation(new List<Type>() { interfaceToCreate } );
            if (config == null)
            {
                AddLoadDlcMethodForInterfaces(interfaceToCreate, loadDlcMethod);
                return;
            }
            config.SetCreateInstanceMethod(loadDlcMethod);
        }

        /// <summary>
        /// Remove all factory methods for instance creation for all interfaces.
        /// </summary>
        public static void RemoveAllMethodForInterfaces()
        {
            // The dictionary is assigned in the constructor and never set to null in the shown
            // code, so this check is only defensive.
            if (Instance.m_InterfaceConfiguration != null)
            {
                Instance.m_InterfaceConfiguration.Clear();
            }
        }

        /// <summary>
        /// Checks if no instance factory methods are added for interfaces.
        /// </summary>
        /// <returns>True if no instance factory method is added for an interface.</returns>
        public static bool IsMethodListForInterfacesEmpty()
        {
            bool empty = true;
            if (Instance.m_InterfaceConfiguration != null
                && Instance.m_InterfaceConfiguration.Count != 0)
            {
                empty = false;
            }

            return empty;
        }
    }
}
