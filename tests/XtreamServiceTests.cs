using sfvip_player.M3U.Models;
using Xunit;

public class XtreamServiceTests
{
    [Fact]
    public void BuildApiUrlPlacesEachPart()
    {
        Assert.Equal("http://host:80/live/user/pass/7.ts",
            XtreamService.BuildApiUrl("host:80", "user", "pass", "7", "ts", StreamKind.Live, "live", null, "http://"));
        Assert.Equal("http://host:80/movie/user/pass/7.mp4",
            XtreamService.BuildApiUrl("host:80", "user", "pass", "7", "mp4", StreamKind.Movie, "movie", null, "http://"));
        Assert.Equal("http://host:80/series/user/pass/7.mkv?x=1",
            XtreamService.BuildApiUrl("host:80", "user", "pass", "7", "mkv", StreamKind.Series, "series", "?x=1", "http://"));
        Assert.Equal("", XtreamService.BuildApiUrl("", "user", "pass", "7", "ts", StreamKind.Live, "live", null, "http://"));
    }
}
