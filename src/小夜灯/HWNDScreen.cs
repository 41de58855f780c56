/*
 * Keeps one process-wide flag for eye protection being off; switching off makes each open frmMain
 * fully clear, and the state may be saved to the ini file.
 */
using System.Windows.Forms;

namespace 小夜灯
{
    /// <summary>
    /// Whether eye protection is off. While it is off the overlay does not dim.
    /// </summary>
    internal static class HWNDScreen
    {
        private static bool disabled = false;

        public static bool IsDisabled()
        {
            return disabled;
        }

        public static void DisabledProtectionEye(bool disabled, bool updateConfig)
        {
            HWNDScreen.disabled = disabled;
            // Only switching off touches the forms; switching back on leaves their opacity as it
            // is.
            if (disabled)
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is frmMain)
                    {
                        form.Opacity = 0;
                    }
                }
            }
            if (updateConfig)
            {
                frmMain.ini.IniWriteValue("小夜灯", "IsDisabled", disabled ? "1" : "0");
            }
        }
    }
}
