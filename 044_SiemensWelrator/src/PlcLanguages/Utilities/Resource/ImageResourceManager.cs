/*
 * Finds images among an assembly's manifest resources by name and caches each lookup. The name is
 * tried bare and with several extensions, with and without the namespace prefix, and then as the
 * ending of any resource name. A miss is cached as null just like a hit, under the assembly's full
 * name, the namespace and the image name. Dispose disposes the images of all cached and added
 * resources and empties both collections, so a later lookup loads anew.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Resource
{
    /// <summary>
    /// Loads the images a control shows from the embedded resources of an assembly, once per name, and keeps
    /// them (and images added to it) until it is disposed.
    /// </summary>
    public sealed class ImageResourceManager : IDisposable
    {
        /// <summary>
        /// The empty extension comes first, so a resource named exactly as asked wins over one with
        /// an added extension.
        /// </summary>
        private static readonly string[] s_Extensions = { "", ".png", ".ico", ".bmp", ".gif" };

        /// <summary>
        /// Values are null for lookups that found nothing, so a missing image is not searched for
        /// again.
        /// </summary>
        private readonly Dictionary<string, ImageResource> m_Loaded = new Dictionary<string, ImageResource>();
        private readonly List<ImageResource> m_Added = new List<ImageResource>();

        /// <summary>The image named <paramref name="name"/> among the resources of the assembly of <paramref name="resourceType"/>, or null.</summary>
        public ImageResource Get(Type resourceType, string name)
        {
            if (resourceType == null)
            {
                throw new ArgumentNullException(nameof(resourceType));
            }
            // The type's namespace serves as the resource namespace.
            return Get(resourceType.Assembly, resourceType.Namespace, name);
        }

        /// <summary>The image named <paramref name="name"/> in <paramref name="resourceNamespace"/> of the assembly file; MissingManifestResourceException where there is none.</summary>
        public ImageResource Get(string assemblyPath, string resourceNamespace, string name)
        {
            if (string.IsNullOrEmpty(assemblyPath) || !File.Exists(assemblyPath))
            {
                throw new MissingManifestResourceException($"No resource assembly '{assemblyPath}' for the image '{name}'.");
            }
            // The private Get returns null both for a miss and for a null or empty name; here
            // either case becomes an exception.
            return Get(Assembly.LoadFrom(assemblyPath), resourceNamespace, name)
                ?? throw new MissingManifestResourceException($"No image '{name}' in '{resourceNamespace}' of {assemblyPath}.");
        }

        /// <summary>Keeps <paramref name="imageResource"/> until this manager is disposed.</summary>
        public void Add(ImageResource imageResource)
        {
            if (imageResource != null)
            {
                m_Added.Add(imageResource);
            }
        }

        public void Dispose()
        {
            // The null checks are needed because m_Loaded holds null entries for misses.
            foreach (ImageResource resource in m_Loaded.Values.Concat(m_Added))
            {
                resource?.Image?.Dispose();
            }
            m_Loaded.Clear();
            m_Added.Clear();
        }

        private ImageResource Get(Assembly assembly, string resourceNamespace, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // For example, name "Save" in namespace "App.Icons" gives the key "<assembly full
            // name>|App.Icons|Save".
            string key = assembly.FullName + "|" + resourceNamespace + "|" + name;
            ImageResource resource;
            if (m_Loaded.TryGetValue(key, out resource))
            {
                return resource;
            }
            string[] resourceNames = assembly.GetManifestResourceNames();
            // For "Save" in "App.Icons" the order is "App.Icons.Save", "Save",
            // "App.Icons.Save.png", "Save.png", and so on through the extensions, each compared
            // without regard to case.
            string found = s_Extensions.Select(extension => name + extension)
                .SelectMany(file => new[] { resourceNamespace + "." + file, file })
                .FirstOrDefault(candidate => resourceNames.Contains(candidate, StringComparer.OrdinalIgnoreCase));
            // The fallback takes the first resource in manifest order whose name ends in "." plus
            // the name plus an extension, such as "Other.Ns.Save.png".
            found = found ?? resourceNames.FirstOrDefault(candidate =>
                s_Extensions.Any(extension => candidate.EndsWith("." + name + extension, StringComparison.OrdinalIgnoreCase)));
            if (found != null)
            {
                // Recovers the exact spelling from the manifest, because GetManifestResourceStream
                // matches names case-sensitively.
                found = resourceNames.First(candidate => string.Equals(candidate, found, StringComparison.OrdinalIgnoreCase));
                using (Stream stream = assembly.GetManifestResourceStream(found))
                {
                    // Copying into a new Bitmap means the image no longer needs the stream, which
                    // the using block closes.
                    resource = new ImageResource { Image = new Bitmap(Image.FromStream(stream)) };
                }
            }
            // A null result is stored too, which is what makes the cache cover misses.
            m_Loaded[key] = resource;
            return resource;
        }
    }
}
