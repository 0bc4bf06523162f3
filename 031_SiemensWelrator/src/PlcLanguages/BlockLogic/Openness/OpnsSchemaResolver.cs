namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    using System;
    using System.IO;
    
    /// <summary>
    /// A small resolver created to the resolving of resource files inside the Siemens.Simatic.PlcLanguages.BlockLogic.
    /// The resourcePrefix can be given where specifies the directory of the resources.
    /// </summary>
    public sealed class OpnsSchemaResolver : System.Xml.XmlResolver {
        
        /// <summary>
        /// Resource name is prefix + "." + file name, for example prefix "A.B" and file "x.xsd"
        /// give "A.B.x.xsd".
        /// </summary>
        private readonly string m_ResourcePrefix;
        
        /// <summary>
        /// Gets the BlockLogicAssembly that is Siemens.Simatic.PlcLanguages.BlockLogic.dll.
        /// </summary>
        public System.Reflection.Assembly BlockLogicAssembly {
            get {
                return System.Reflection.Assembly.GetAssembly(typeof(SchemaResource));
            }
        }


        /// <summary>
        /// Constructor for OpnsSchemaResolver which takes the resource path directory.
        /// This directory will be the prefix in the resolving of resource files.
        /// </summary>
        /// <param name="resourcePrefix">The path of the resource directory.</param>
        public OpnsSchemaResolver(string resourcePrefix) {
            m_ResourcePrefix = resourcePrefix;
        }

        /// <summary>
        /// Ignored; resources are read from the assembly, so no credentials are used.
        /// </summary>
        public override System.Net.ICredentials Credentials {
            set {
            }
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn) {
            // Check the validity
            if (absoluteUri == null) {
                throw new ArgumentNullException("absoluteUri");
            }

            // Only the file name of the URI is kept, so any directory part of the URI does not
            // affect which resource is found.
            string fileName = Path.GetFileName(absoluteUri.AbsolutePath);
            // Returns null when no embedded resource has that name.
            return this.BlockLogicAssembly?.GetManifestResourceStream(this.m_ResourcePrefix + "." + fileName);
        }
    }
}
