using Xunit;
namespace Cynorix.ClrExtension.Tests
{
    public class SmokeTest
    {
        [Fact]
        public void Runs()
        {
            var f = new System.Windows.Forms.Form();
            Assert.NotNull(Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts.StandardButtonTexts.ResourceManager);
        }
    }
}
