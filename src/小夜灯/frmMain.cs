/*
 * Darkens the screen with a black, topmost, borderless window stretched over every monitor, where
 * Opacity sets how dark it gets. At load it reads the brightness and a disable flag from the
 * shared ini file. Every tray menu click goes through one handler, which changes brightness or
 * language, opens the About box, or closes the form. Brightness and language choices are written
 * back to the same ini file, so they carry over to the next start.
 */
using Prinenix;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace 小夜灯
{
    /// <summary>
    /// Borderless black overlay whose Opacity sets how dark the screen gets; controlled from the
    /// tray menu.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Disposing the container also disposes the NotifyIcon and the context menu created with
        /// it. The null check covers a dispose that happens before InitializeComponent has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tray icon and its menu with brightness and language drop-downs, and makes the
        /// form a black, topmost, borderless window kept out of the taskbar. The four top-level
        /// menu items get no Text here; ChangeMultilanguage supplies it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(frmMain));
            notifyIconer = new NotifyIcon(components);
            contextMenu4notifyIcon = new ContextMenuStrip(components);
            menus亮度 = new ToolStripMenuItem();
            subMenu亮度10 = new ToolStripMenuItem();
            subMenu亮度25 = new ToolStripMenuItem();
            subMenu亮度50 = new ToolStripMenuItem();
            subMenu亮度75 = new ToolStripMenuItem();
            subMenu亮度90 = new ToolStripMenuItem();
            menus语言 = new ToolStripMenuItem();
            menuLang_English = new ToolStripMenuItem();
            menuLang_简体中文 = new ToolStripMenuItem();
            menuLang_繁體中文 = new ToolStripMenuItem();
            menuLang_한국어 = new ToolStripMenuItem();
            menuLang_日本語 = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            menu关闭 = new ToolStripMenuItem();
            menu关于 = new ToolStripMenuItem();
            contextMenu4notifyIcon.SuspendLayout();
            SuspendLayout();
            notifyIconer.BalloonTipText = componentResourceManager.GetString("notifyIconer.BalloonTipText");
            notifyIconer.BalloonTipTitle = componentResourceManager.GetString("notifyIconer.BalloonTipTitle");
            notifyIconer.ContextMenuStrip = contextMenu4notifyIcon;
            notifyIconer.Icon = (Icon)componentResourceManager.GetObject("notifyIconer.Icon");
            notifyIconer.Text = componentResourceManager.GetString("notifyIconer.Text");
            notifyIconer.Visible = true;
            contextMenu4notifyIcon.Items.AddRange(new ToolStripItem[]
            {
                menus亮度,
                menus语言,
                toolStripSeparator1,
                menu关于,
                menu关闭
            });
            contextMenu4notifyIcon.Name = "contextMenu4notifyIcon";
            contextMenu4notifyIcon.Size = new System.Drawing.Size(161, 120);
            menus亮度.DropDownItems.AddRange(new ToolStripItem[]
            {
                subMenu亮度10,
                subMenu亮度25,
                subMenu亮度50,
                subMenu亮度75,
                subMenu亮度90
            });
            menus亮度.Name = "menus亮度";
            menus亮度.Size = new System.Drawing.Size(160, 22);
            subMenu亮度10.Name = "subMenu亮度10";
            subMenu亮度10.Size = new System.Drawing.Size(172, 22);
            subMenu亮度10.Text = "10%";
            subMenu亮度25.Name = "subMenu亮度25";
            subMenu亮度25.Size = new System.Drawing.Size(172, 22);
            subMenu亮度25.Text = "25%";
            subMenu亮度50.Name = "subMenu亮度50";
            subMenu亮度50.Size = new System.Drawing.Size(172, 22);
            subMenu亮度50.Text = "50%";
            subMenu亮度75.Name = "subMenu亮度75";
            subMenu亮度75.Size = new System.Drawing.Size(172, 22);
            subMenu亮度75.Text = "75%";
            subMenu亮度90.Name = "subMenu亮度90";
            subMenu亮度90.Size = new System.Drawing.Size(172, 22);
            subMenu亮度90.Text = "90%";
            menus语言.DropDownItems.AddRange(new ToolStripItem[]
            {
                menuLang_English,
                menuLang_简体中文,
                menuLang_繁體中文,
                menuLang_한국어,
                menuLang_日本語
            });
            menus语言.Name = "menus语言";
            menus语言.Size = new System.Drawing.Size(160, 22);
            menuLang_English.Name = "menuLang_English";
            menuLang_English.Size = new System.Drawing.Size(124, 22);
            menuLang_English.Text = "English";
            menuLang_简体中文.Name = "menuLang_简体中文";
            menuLang_简体中文.Size = new System.Drawing.Size(124, 22);
            menuLang_简体中文.Text = "简体中文";
            menuLang_繁體中文.Name = "menuLang_繁體中文";
            menuLang_繁體中文.Size = new System.Drawing.Size(124, 22);
            menuLang_繁體中文.Text = "繁體中文";
            menuLang_한국어.Name = "menuLang_한국어";
            menuLang_한국어.Size = new System.Drawing.Size(124, 22);
            menuLang_한국어.Text = "한국어";
            menuLang_日本語.Name = "menuLang_日本語";
            menuLang_日本語.Size = new System.Drawing.Size(124, 22);
            menuLang_日本語.Text = "日本語";
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(157, 6);
            menu关闭.Name = "menu关闭";
            menu关闭.Size = new System.Drawing.Size(160, 22);
            menu关于.Name = "menu关于";
            menu关于.Size = new System.Drawing.Size(160, 22);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Black;
            ClientSize = new System.Drawing.Size(306, 206);
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            base.Name = "frmMain";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "幻蓝小夜灯";
            TopMost = true;
            contextMenu4notifyIcon.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// The order matters: RegisterMenuEvents and ChangeMultilanguage both use the menu fields,
        /// which stay null until InitializeComponent creates them.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            RegisterMenuEvents();
            ChangeMultilanguage();
        }

        /// <summary>
        /// Only the four top-level items are localized. The percentages and language names keep the
        /// fixed texts set in InitializeComponent. It runs at construction and after each language
        /// switch, so the menu changes without a restart.
        /// </summary>
        private void ChangeMultilanguage()
        {
            menus亮度.Text = LanguageManager.GetResource("MultiLanguage_FrmMain_menus亮度");
            menus语言.Text = LanguageManager.GetResource("MultiLanguage_FrmMain_menus语言");
            menu关于.Text = LanguageManager.GetResource("MultiLanguage_FrmMain_menu关于");
            menu关闭.Text = LanguageManager.GetResource("MultiLanguage_FrmMain_menu关闭");
        }

        /// <summary>
        /// Saves the member name, which Program.Main reads back with Enum.Parse.
        /// </summary>
        private void ChangeLanguage(LanguageManager.UILanguage lang)
        {
            // The language is set first and the menu text is refreshed last, so
            // ChangeMultilanguage queries LanguageManager after the switch.
            LanguageManager.SetLanguageTo(lang);
            // Written under section "Genera", apart from the "小夜灯" section that holds brightness
            // and IsDisabled.
            frmMain.ini.IniWriteValue("Genera", "lang", lang.ToString());
            ChangeMultilanguage();
        }

        /// <summary>
        /// WinForms reads this when it creates the window handle, so these styles are in place from
        /// the first show.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // Tool window, layered and transparent styles let the window take Opacity and let
                // clicks pass through.
                param.ExStyle |= 128;
                param.ExStyle |= 524288;
                param.ExStyle |= 32;
                // Also sets the tool-window bit again along with the extra style flag; OR-ing
                // makes the repeat harmless.
                param.ExStyle |= 8388736;
                return param;
            }
        }

        /// <summary>
        /// The brightness menu items pass updateConfig as true. With false, the saved value is left
        /// as it was.
        /// </summary>
        private void ControlBrightness(int percent, bool updateConfig = false)
        {
            // The chosen level is saved even while HWNDScreen reports disabled, so it applies at
            // the next start.
            if (updateConfig)
            {
                // Saved as decimal text that frmMain_Load parses with int.Parse, so 25 is stored
                // as "25" and restored as Opacity 0.25.
                frmMain.ini.IniWriteValue("小夜灯", "brightness", percent.ToString());
            }
            // When IsDisabled returns true, Opacity keeps its current value, so the new level
            // shows only after a restart.
            if (HWNDScreen.IsDisabled())
            {
                return;
            }
            // percent runs 0 to 100; 75 gives Opacity 0.75.
            Opacity = percent / 100.0;
        }

        private void RegisterMenuEvents()
        {
            // The root strip's ItemClicked covers the top-level items, such as About and Close.
            contextMenu4notifyIcon.ItemClicked += contextMenu4notifyIcon_ItemClicked;
            // ItemClicked fires on the strip that holds the item, so the drop-downs need it too.
            menus亮度.DropDown.ItemClicked += contextMenu4notifyIcon_ItemClicked;
            menus语言.DropDown.ItemClicked += contextMenu4notifyIcon_ItemClicked;
            // frmMain_Load runs when the form is first shown, after the constructor, so the ini
            // values are applied to a window that already exists.
            base.Load += frmMain_Load;
            contextMenu4notifyIcon.Closing += contextMenu4notifyIcon_Closing;
            notifyIconer.DoubleClick += notifyIconer_DoubleClick;
            base.MouseEnter += frmMain_MouseEnterLeave;
            base.MouseLeave += frmMain_MouseEnterLeave;
        }

        private void contextMenu4notifyIcon_Closing(object s, CancelEventArgs e)
        {
            // Closing is cancelled while the menu is shown, so only this handler hides it and
            // reactivates the form.
            if (contextMenu4notifyIcon.Visible)
            {
                contextMenu4notifyIcon.Visible = false;
                base.Activate();
                e.Cancel = true;
            }
        }

        private void notifyIconer_DoubleClick(object s, EventArgs e)
        {
            // Double-click only opens the menu; when already shown it is left as is.
            if (!contextMenu4notifyIcon.Visible)
            {
                contextMenu4notifyIcon.Visible = true;
                contextMenu4notifyIcon.BringToFront();
                contextMenu4notifyIcon.Focus();
            }
        }

        /// <summary>
        /// Runs once per form. Later brightness changes go through ControlBrightness instead.
        /// </summary>
        private void frmMain_Load(object s, EventArgs e)
        {
            // The overlay covers all screens.
            Bounds = SystemInformation.VirtualScreen;
            // 60 is the fallback when the file or key is missing or not a number.
            int brightness = 60;
            // Also starts at 60, which is not 1, so a missing key leaves the overlay enabled.
            int isDisabled = 60;
            // Each value is read on its own, so one that is missing or not a number leaves the
            // other as read.
            try
            {
                brightness = int.Parse(frmMain.ini.IniReadValue("小夜灯", "brightness"));
            }
            catch { }
            try
            {
                isDisabled = int.Parse(frmMain.ini.IniReadValue("小夜灯", "IsDisabled"));
            }
            catch { }
            // Opacity is set directly rather than through ControlBrightness, so the disabled check
            // is skipped and nothing is written back. A stored 40 gives 0.4, and the fallback 60
            // gives 0.6.
            Opacity = brightness / 100.0;
            if (isDisabled == 1)
            {
                // This runs after Opacity is set, so the stored brightness is already in place
                // even when the overlay starts disabled.
                HWNDScreen.DisabledProtectionEye(true, false);
            }
        }

        /// <summary>
        /// Items are matched by reference, one branch per item. A click on a parent item such as
        /// menus亮度 or menus语言 matches none of them and does nothing.
        /// </summary>
        private void contextMenu4notifyIcon_ItemClicked(object s, ToolStripItemClickedEventArgs e)
        {
            // Closing the main form ends the app; a brightness item both applies and saves its
            // level.
            if (e.ClickedItem == menu关闭)
            {
                // Mono's NotifyIcon does not join the components container, so closing the form
                // does not remove the icon; hide it here.
                notifyIconer.Visible = false;
                Close();
                return;
            }
            // One About box at a time; a new one once the last was closed.
            if (e.ClickedItem == menu关于)
            {
                if (frmAbout == null || frmAbout.IsDisposed)
                {
                    frmAbout = new FrmAbout();
                    // Show is modeless, so the tray menu stays usable while the About box is open.
                    frmAbout.Show();
                }
                return;
            }
            if (e.ClickedItem == menuLang_English)
            {
                ChangeLanguage(LanguageManager.UILanguage.英文);
                return;
            }
            if (e.ClickedItem == menuLang_简体中文)
            {
                ChangeLanguage(LanguageManager.UILanguage.中文简体);
                return;
            }
            if (e.ClickedItem == menuLang_繁體中文)
            {
                ChangeLanguage(LanguageManager.UILanguage.中文繁体);
                return;
            }
            if (e.ClickedItem == menuLang_한국어)
            {
                ChangeLanguage(LanguageManager.UILanguage.韩文);
                return;
            }
            if (e.ClickedItem == menuLang_日本語)
            {
                ChangeLanguage(LanguageManager.UILanguage.日文);
                return;
            }
            if (e.ClickedItem == subMenu亮度10)
            {
                ControlBrightness(10, true);
                return;
            }
            if (e.ClickedItem == subMenu亮度25)
            {
                ControlBrightness(25, true);
                return;
            }
            if (e.ClickedItem == subMenu亮度50)
            {
                ControlBrightness(50, true);
                return;
            }
            if (e.ClickedItem == subMenu亮度75)
            {
                ControlBrightness(75, true);
                return;
            }
            if (e.ClickedItem == subMenu亮度90)
            {
                ControlBrightness(90, true);
            }
        }

        private void frmMain_MouseEnterLeave(object s, EventArgs e)
        {
        }

        /// <summary>
        /// Owns the NotifyIcon and the context menu, which Dispose releases through it.
        /// </summary>
        private IContainer components;

        private NotifyIcon notifyIconer;

        private ContextMenuStrip contextMenu4notifyIcon;

        private ToolStripMenuItem menus亮度;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripMenuItem menu关于;

        private ToolStripMenuItem menu关闭;

        private ToolStripMenuItem subMenu亮度10;

        private ToolStripMenuItem subMenu亮度25;

        private ToolStripMenuItem subMenu亮度50;

        private ToolStripMenuItem subMenu亮度75;

        private ToolStripMenuItem subMenu亮度90;

        private ToolStripMenuItem menus语言;

        private ToolStripMenuItem menuLang_English;

        private ToolStripMenuItem menuLang_简体中文;

        private ToolStripMenuItem menuLang_繁體中文;

        private ToolStripMenuItem menuLang_한국어;

        private ToolStripMenuItem menuLang_日本語;

        private FrmAbout frmAbout;

        /// <summary>
        /// Shares the single IniFile held by Program, so every form reads and writes the same
        /// settings.
        /// </summary>
        public static readonly IniFile ini = Program.IniSettings;
    }
}
