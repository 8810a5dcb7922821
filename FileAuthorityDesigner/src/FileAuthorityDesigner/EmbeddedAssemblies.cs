/*
 * Serves dependent assemblies from this assembly's manifest resources when the runtime cannot find
 * them. Register attaches OnAssemblyResolve to the current AppDomain once; the handler maps the
 * requested name to a resource name, reads that resource into memory, loads it and caches it by
 * resource name. A null return leaves the resolve unanswered. Register has to run before an
 * embedded assembly is first needed, since the handler only sees resolves raised after it is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Loads dependent assemblies from the resources of this assembly.
    /// The resource name is "Embedded." + [culture + "."] + assembly name + ".dll".
    /// </summary>
    public static class EmbeddedAssemblies
    {
        private const string PREFIX = "Embedded.";

        private static readonly object s_lock = new object();

        /// <summary>the assemblies already loaded, by resource name</summary>
        private static readonly Dictionary<string, Assembly> s_loaded = new Dictionary<string, Assembly>( StringComparer.OrdinalIgnoreCase );

        private static bool s_registered = false;

        public static void Register()
        {
            lock ( s_lock )
            {
                // The flag is checked and set under the lock, so concurrent callers attach the
                // handler only once.
                if ( s_registered )
                {
                    return;
                }
                s_registered = true;
            }
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private static Assembly OnAssemblyResolve( object sender, ResolveEventArgs args )
        {
            AssemblyName name;
            try
            {
                name = new AssemblyName( args.Name );
            }
            catch ( Exception )
            {
                // A name that cannot be parsed is not handled here; returning null leaves it to
                // the runtime.
                return null;
            }

            string culture = ( name.CultureInfo != null && name.CultureInfo.Name != "" )
                ? name.CultureInfo.Name + "."
                : "";

            // e.g. "Sample, Culture=neutral" gives "Embedded.Sample.dll", and "Sample.resources,
            // Culture=ja" gives "Embedded.ja.Sample.resources.dll".
            string resourceName = PREFIX + culture + name.Name + ".dll";

            // The lookup, load and store all run under the lock, so each resource is loaded at
            // most once even when two threads ask for it together.
            lock ( s_lock )
            {
                Assembly assembly;
                if ( s_loaded.TryGetValue( resourceName, out assembly ) )
                {
                    return assembly;
                }

                using ( Stream stream = typeof( EmbeddedAssemblies ).Assembly.GetManifestResourceStream( resourceName ) )
                {
                    if ( stream == null )
                    {
                        return null;
                    }
                    byte[] data = new byte[stream.Length];
                    int nOffset = 0;
                    // Read can return fewer bytes than asked for, so it is repeated; the loop
                    // stops early on 0.
                    while ( nOffset < data.Length )
                    {
                        int nRead = stream.Read( data, nOffset, data.Length - nOffset );
                        if ( nRead <= 0 )
                        {
                            break;
                        }
                        nOffset += nRead;
                    }
                    assembly = Assembly.Load( data );
                }
                s_loaded [resourceName] = assembly;
                return assembly;
            }
        }
    }
}
