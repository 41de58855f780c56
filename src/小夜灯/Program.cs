/*
 * Starts the application. It sets up event logging and registers a handler that sends unhandled
 * exceptions to the event log. It then picks the UI language, first from the OS and then from an
 * INI override, and checks a named mutex before running the main form. The language has to be
 * chosen before the mutex check, because the message shown when that check stops startup reads its
 * text from LanguageManager.
 */
using System;
using System.IO; 
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using Prinenix;
using Prinenix.Windows;


namespace 小夜灯
{
    static class Program
    {
        #region 变量
        /// <summary>
        /// 整个进程唯一的互斥
        /// </summary>
        private static Mutex OnlyOneProgramMutex = null;
        public static Icon MainIcon;
        public static IniFile IniSettings;
        #endregion


        #region 方法
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The empty catch lets startup go on without logging if Init throws. The
            // unhandled-exception setup below follows the same pattern.
            try
            {
                EventLogger.Init("小夜灯", string.Empty);
            }
            catch { }
            //************注册未经处理的异常捕捉处理方法****************
            UnknownExceptionHandler ueh;
            try
            {
                ueh = new UnknownExceptionHandler();
                ueh.Init();
                ueh.ErrorHandlerEvent += new Action<UnknownExceptionHandler.ErrorData>(Unknown_ErrorHandlerEvent);
            }
            catch { }
            //************************************************
            LanguageManager.SetLanguage_Default();
            try
            {
                // The path is built from the current working directory, not the executable's
                // folder, so the settings file depends on where the program is launched from.
                IniSettings = new IniFile(Path.Combine(System.Environment.CurrentDirectory, "小夜灯.ini"));
                // The value must exactly match an enum member name, such as 英文. Any other text
                // makes Enum.Parse throw, the catch swallows it, and the OS-derived language stays
                // in effect.
                string langname = IniSettings.IniReadValue("Genera", "lang");
                if (!string.IsNullOrEmpty(langname))
                {
                    LanguageManager.UILanguage lang = (LanguageManager.UILanguage)Enum.Parse(typeof(LanguageManager.UILanguage), langname);
                    LanguageManager.SetLanguageTo(lang);
                }
            }
            catch (Exception)
            {
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Thread.CurrentThread.Name = "MainThread";

            bool CreatedNew;
            SingleInstanceApplicationSupport.CreateMutex("小夜灯", out OnlyOneProgramMutex, out CreatedNew);

            if (CreatedNew)
            {
                MessageBoxTimeout.Show(5000, LanguageManager.GetResource("MultiLanguage_ApplicationExist_Message"), LanguageManager.GetResource("MultiLanguage_ApplicationExist_Title"), MessageBoxButtons.OK
    , MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1
    , (MessageBoxOptions)0x50000);

                // Leaves Main before Application.Run, so no form is created and the process ends.
                return;
            }
            MainIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);            
            Application.Run(new frmMain());
            // Keeps the mutex referenced until the main form has closed.
            GC.KeepAlive(OnlyOneProgramMutex);
        }

        /// <summary>
        /// Passes the error data to EventLogger, which formats it and uses its line number as the
        /// event ID.
        /// </summary>
        static void Unknown_ErrorHandlerEvent(UnknownExceptionHandler.ErrorData data)
        {
            EventLogger.WriteLog(data, System.Diagnostics.EventLogEntryType.Error);
        }
        #endregion
    }
}
