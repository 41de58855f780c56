/*
 * Picks one of five resource sets built into the entry assembly and serves UI strings from it.
 * SetLanguage_Default derives the language from the installed OS UI culture, and SetLanguageTo
 * sets it directly. Both replace the shared static ResourceManager, so one of them must run before
 * GetResource, which reads that field. CurrentLanguage records the last choice and may differ from
 * the set actually loaded.
 */
using System.Text;
using System.Resources;
using System.Globalization;

namespace 小夜灯
{
    class LanguageManager
    {
        /// <summary>
        /// Program parses these member names from the INI "lang" value with Enum.Parse, so renaming
        /// a member makes old settings files fail to parse.
        /// </summary>
        public enum UILanguage
        {
            未知,
            中文简体,
            中文繁体,
            英文,
            日文,
            韩文            
        }

        static UILanguage CurrentLanguage = UILanguage.未知;
        /// <summary>
        /// Stays null until one of the setters runs.
        /// </summary>
        static ResourceManager rm = null;

        public static void SetLanguage_Default()
        {
            CultureInfo ci = CultureInfo.InstalledUICulture;
            
            CurrentLanguage = GetUILanguageByCultureInfo(ci);

            switch (CurrentLanguage)
            {
                // An unmatched culture falls back to the simplified Chinese set while
                // CurrentLanguage stays 未知.
                case UILanguage.未知:
                case UILanguage.中文简体:
                    // The base name is looked up in the entry assembly, so these resources must be
                    // embedded in the executable, not in a library.
                    rm = new ResourceManager("小夜灯.ResourcesCN", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.中文繁体:
                    rm = new ResourceManager("小夜灯.ResourcesTW", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.英文:
                    rm = new ResourceManager("小夜灯.ResourcesEN", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.日文:
                    rm = new ResourceManager("小夜灯.ResourcesJP", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.韩文:
                    rm = new ResourceManager("小夜灯.ResourcesKR", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                default:
                    rm = new ResourceManager("小夜灯.ResourcesCN", System.Reflection.Assembly.GetEntryAssembly());
                    break;
            }

        }

        /// <summary>
        /// Any value outside the five named languages, including 未知, loads the simplified Chinese
        /// set. CurrentLanguage still keeps the value that was passed in.
        /// </summary>
        public static void SetLanguageTo(UILanguage uil)
        {
            CurrentLanguage = uil;
            switch (CurrentLanguage)
            {
                case UILanguage.中文简体:
                    rm = new ResourceManager("小夜灯.ResourcesCN", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.中文繁体:
                    rm = new ResourceManager("小夜灯.ResourcesTW", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.英文:
                    rm = new ResourceManager("小夜灯.ResourcesEN", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.日文:
                    rm = new ResourceManager("小夜灯.ResourcesJP", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                case UILanguage.韩文:
                    rm = new ResourceManager("小夜灯.ResourcesKR", System.Reflection.Assembly.GetEntryAssembly());
                    break;
                default:
                    rm = new ResourceManager("小夜灯.ResourcesCN", System.Reflection.Assembly.GetEntryAssembly());
                    break;
            }
        }

        public static string GetResource(string ResourceName)
        {
            // ResourceManager.GetString returns null when the name is missing from the set, so
            // callers can receive null.
            return rm.GetString(ResourceName);
        }

        public static UILanguage GetCurrentLanguage()
        {
            return CurrentLanguage;
        }

        private static UILanguage GetUILanguageByCultureInfo(CultureInfo ci)
        {
            UILanguage ret = UILanguage.未知;
            // Matches exact LCIDs only. For example, zh-HK (3076) or en-GB (2057) matches none of
            // these checks and stays 未知, which loads simplified Chinese. The checks test distinct
            // values, so at most one of them sets ret.
            if (ci.LCID == 2052)//中文简体
                ret = UILanguage.中文简体;
            if (ci.LCID == 1028)//中文繁体
                ret = UILanguage.中文繁体;            
            if (ci.LCID == 1033)//英文
                ret = UILanguage.英文;
            if (ci.LCID == 1041)//日文
                ret = UILanguage.日文;
            if (ci.LCID == 1042)//韩文
                ret = UILanguage.韩文;
            

            return ret;
        }
    }
}
