/*
 * Switches the current thread's formatting and UI culture to a named language and looks up strings
 * from the executing assembly's ".Resources.Res" resource set. The first call to either public
 * method builds the resource manager and saves the thread's cultures at that moment. SetCulture
 * restores those saved cultures when the name cannot be used.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace MultiCommon
{
    class CultureControl
    {
        private static Assembly _asm;
        private static ResourceManager _rm;
        private static CultureInfo _culture;
        private static CultureInfo _uiculture;

        public static void InitCulture()
        {
            _asm = Assembly.GetExecutingAssembly();
            // The base name is the assembly's simple name plus ".Resources.Res", so assembly "App"
            // gives "App.Resources.Res".
            _rm = new ResourceManager(_asm.GetName().Name + ".Resources.Res", _asm);
            _culture = Thread.CurrentThread.CurrentCulture;
            _uiculture = Thread.CurrentThread.CurrentUICulture;
        }

        public static bool SetCulture(string lang)
        {
            bool result = false;
            if (_rm == null)
            {
                InitCulture();
            }

            try
            {
                // An unknown or null name throws here. Both cultures then revert to the ones saved
                // at initialisation, and the method returns false.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
                result = true;
            }
            catch (System.Exception)
            {                
                Thread.CurrentThread.CurrentCulture = _culture;
                Thread.CurrentThread.CurrentUICulture = _uiculture;
            }
            return result;
        }

        public static string GetResString(string idval)
        {
            if (_rm == null)
            {
                InitCulture();
            }
            // Resolves the string against the thread's current UI culture and returns null for an
            // unknown id.
            return _rm.GetString(idval);
        }
    }
}
