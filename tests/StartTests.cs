using Xunit;

namespace SailingRaceTests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstRunShowsRegisterCanvas()
        {
            StartGame();
            Assert.True(Until(() => Find("CanvasRegister") != null));
        }
    }
}
