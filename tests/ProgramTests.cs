/*
 * Checks the program end to end through RunningProgram, which starts it once for every test here.
 * DeclarationOrder runs the tests top to bottom, so state carries over from one to the next:
 * brightness 25 from the seeded ini, the clicked levels, then Japanese chosen before the About
 * title check. Exit must stay last, as it ends the program the others use.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static 小夜灯.Tests.RunningProgram;

namespace 小夜灯.Tests
{
    [TestCaseOrderer("小夜灯.Tests.DeclarationOrder", "小夜灯.Tests")]
    public class ProgramTests
    {
        [Fact]
        public void StartAppliesTheSavedBrightness()
        {
            // A brightness of 25 percent gives an opacity of 0.25, checked to two decimals.
            Assert.Equal(0.25, StartOpacity, 2);
        }

        [Fact]
        public void SecondStartShowsTheAlreadyRunningBoxThatClosesByItself()
        {
            // A second Main in this process must show the box within 4 s, end by itself within 10
            // s, and leave the first instance running.
            var second = Start();
            Assert.True(WaitFor(() => OpenForms().Any(f => f.Text == "Already running"), 4000));
            Assert.True(second.Join(10000));
            Assert.DoesNotContain(OpenForms(), f => f.Text == "Already running");
            Assert.True(MainThread.IsAlive);
            Assert.False(Overlay.IsDisposed);
        }

        [Fact]
        public void OverlayCoversAllScreensWithoutBorderOnTop()
        {
            // Bounds is read on the UI thread; VirtualScreen spans every monitor.
            Assert.Equal(SystemInformation.VirtualScreen, OnUi(() => Overlay.Bounds));
            Assert.Equal(FormBorderStyle.None, Overlay.FormBorderStyle);
            Assert.True(Overlay.TopMost);
        }

        [Fact]
        public void LevelClickDimsAndIsSaved()
        {
            // Level 50 gives opacity 0.5 and is written to the ini.
            Click("subMenu亮度50");
            Assert.Equal(0.5, OnUi(() => Overlay.Opacity), 2);
            Assert.Contains("brightness=50", Ini());
        }

        [Fact]
        public void LevelIsSavedButOverlayStaysClearWhileProtectionIsOff()
        {
            MethodInfo disable = typeof(frmMain).Assembly.GetType("小夜灯.HWNDScreen").GetMethod("DisabledProtectionEye");
            // HWNDScreen is internal, hence reflection; false for updateConfig keeps IsDisabled
            // out of the ini, and the finally block turns protection back on for later tests.
            OnUi(() => disable.Invoke(null, new object[] { true, false }));
            try
            {
                Assert.Equal(0, OnUi(() => Overlay.Opacity), 2);
                Click("subMenu亮度75");
                Assert.Equal(0, OnUi(() => Overlay.Opacity), 2);
                Assert.Contains("brightness=75", Ini());
            }
            finally
            {
                OnUi(() => disable.Invoke(null, new object[] { false, false }));
            }
        }

        [Fact]
        public void LanguageClickChangesTheMenuAtOnceAndIsSaved()
        {
            Assert.Equal("Brightness", Field<ToolStripItem>("menus亮度").Text);
            // The labels change without a restart; before this click the ini held lang=英文.
            Click("menuLang_日本語");
            Assert.Equal("明るさ", Field<ToolStripItem>("menus亮度").Text);
            Assert.Equal("終了", Field<ToolStripItem>("menu关闭").Text);
            Assert.Contains("lang=日文", Ini());
        }

        [Fact]
        public void AboutOpensOnceInTheCurrentLanguageAndClosesOnEsc()
        {
            Click("menu关于");
            Click("menu关于");
            // Two clicks leave a single About form; its Japanese title comes from the language
            // test above.
            FrmAbout about = Assert.Single(OpenForms().OfType<FrmAbout>());
            Assert.Equal("バージョン情報", about.Text);
            // OnKeyUp is protected, so it is invoked by reflection to press Escape.
            OnUi(() => typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(about, new object[] { new KeyEventArgs(Keys.Escape) }));
            Assert.True(about.IsDisposed);
            Click("menu关于");
            FrmAbout next = Assert.Single(OpenForms().OfType<FrmAbout>());
            Assert.NotSame(about, next);
            OnUi(() => next.Close());
        }

        [Fact]
        public void UnhandledErrorOnTheUiThreadReachesTheEventLog()
        {
            OnUi(() =>
            {
                try
                {
                    // Throwing before the handler runs gives the exception a stack trace that
                    // names a nested type of ProgramTests.
                    throw new InvalidOperationException("夜灯 test error");
                }
                catch (Exception error)
                {
                    Application.OnThreadException(error);
                }
            });
            // RunningProgram points the Mono local event log at EventLogFolder, so entries are
            // files under its Application subfolder.
            string folder = Path.Combine(EventLogFolder, "Application");
            Assert.Contains(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(File.ReadAllText),
                text => text.Contains("System.InvalidOperationException") && text.Contains("夜灯 test error")
                    && text.Contains("ProgramTests+"));
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            Click("menu关闭");
            Assert.True(MainThread.Join(10000));
            Assert.True(Overlay.IsDisposed);
            Assert.False(Field<NotifyIcon>("notifyIconer").Visible);
        }
    }
}
