using System.Linq;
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
            Assert.Equal(0.25, StartOpacity, 2);
        }

        [Fact]
        public void SecondStartShowsTheAlreadyRunningBoxThatClosesByItself()
        {
            var second = Start();
            Assert.True(WaitFor(() => OpenForms().Any(f => f.Text == "Already running"), 4000));
            Assert.True(second.Join(10000));
            Assert.DoesNotContain(OpenForms(), f => f.Text == "Already running");
            Assert.True(MainThread.IsAlive);
            Assert.False(Overlay.IsDisposed);
        }
    }
}
