using Xunit;

namespace Game.Tests
{
    public class PortalJobsTests
    {
        [Fact]
        public void StartShowsTheLogosThenThePortal()
        {
            using (Player player = new Player())
            {
                string shown = player.Play("show\nwait 7\nshow");

                int logos = shown.IndexOf("torletixLogo");
                int portal = shown.IndexOf("Touch the screen to start");
                Assert.True(logos >= 0 && portal > logos, shown);
                Assert.Contains("Application Started", player.Log);
            }
        }
    }
}
