/*
 * Loads assemblies from resources embedded in this executable whenever the runtime cannot find
 * them elsewhere. Register subscribes OnAssemblyResolve to AppDomain.AssemblyResolve only once.
 * The handler maps the requested name to a resource named "Embedded." plus an optional culture
 * prefix plus the simple name and ".dll", loads its bytes, and caches the assembly so that later
 * requests return the same object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// 実行ファイルに埋め込んだアセンブリを AppDomain.AssemblyResolve で読み込む。
    /// </summary>
    public static class EmbeddedAssemblies
    {
        /// <summary>埋め込み資源名の接頭辞</summary>
        private const string PREFIX = "Embedded.";

        /// <summary>
        /// Guards both s_registered and s_loaded.
        /// </summary>
        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, Assembly> s_loaded = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private static bool s_registered = false;

        /// <summary>
        /// 起動直後に呼ぶ。ハンドラの登録は一度だけ行う。
        /// </summary>
        public static void Register()
        {
            lock (s_lock)
            {
                // Later calls return here, so the handler is subscribed only once.
                if (s_registered == true)
                {
                    return;
                }
                s_registered = true;
            }

            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        /// 要求されたアセンブリを埋め込み資源から読み込む。見つからなければ null を返す。
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName;
            try
            {
                assemblyName = new AssemblyName(args.Name);
            }
            catch (Exception)
            {
                return null;
            }

            // Satellite assemblies carry a culture. For example, "Foo.resources, Culture=ja" maps
            // to "Embedded.ja.Foo.resources.dll", while a neutral "Foo" maps to
            // "Embedded.Foo.dll".
            string cultureName = assemblyName.CultureInfo != null && assemblyName.CultureInfo.Name != "" ? assemblyName.CultureInfo.Name + "." : "";
            string key = PREFIX + cultureName + assemblyName.Name + ".dll";

            lock (s_lock)
            {
                Assembly assembly;
                // The cache returns the same Assembly each time; loading the same bytes again
                // would create a second, separate assembly.
                if (s_loaded.TryGetValue(key, out assembly) == true)
                {
                    return assembly;
                }

                using (Stream stream = typeof(EmbeddedAssemblies).Assembly.GetManifestResourceStream(key))
                {
                    if (stream == null)
                    {
                        // Returning null tells the runtime that this handler cannot supply the
                        // assembly.
                        return null;
                    }

                    byte[] bytes = new byte[stream.Length];
                    int nRead = 0;
                    // Stream.Read may return fewer bytes than requested, so the loop continues
                    // until the buffer is full or the stream ends.
                    while (nRead < bytes.Length)
                    {
                        int n = stream.Read(bytes, nRead, bytes.Length - nRead);
                        if (n <= 0)
                        {
                            break;
                        }
                        nRead += n;
                    }
                    assembly = Assembly.Load(bytes);
                }

                s_loaded[key] = assembly;
                return assembly;
            }
        }
    }
}
