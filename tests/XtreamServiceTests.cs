using sfvip_player.M3U.Models;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// xUnit builds one StandIn for the whole class, hands it to each test's constructor and disposes
/// it after the last test.
/// </summary>
public class XtreamServiceTests : IClassFixture<XtreamServiceTests.StandIn>
{
    private const string User = "viewer", Password = "secret", Api = "player_api.php";
    private static readonly CancellationToken None = CancellationToken.None;
    private readonly StandIn _standIn;

    public XtreamServiceTests(StandIn standIn)
    {
        _standIn = standIn;
    }

    public sealed class StandIn : IDisposable
    {
        public readonly int Port;
        public readonly string Server;
        private readonly XtreamServer _server;

        public StandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // No trailing slash, since the request templates add "/" before the script name.
            Server = "http://127.0.0.1:" + Port;
            _server = new XtreamServer(Port);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }
    }

    [Fact]
    public async Task SignInLoadsCategoriesSeriesServerAndUser()
    {
        PlaylistResult result = await XtreamService.LoadXtreamAsync(_standIn.Server, User, Password, Api, None);

        Assert.Equal('X', result.Kind);
        Assert.Single(result.Items);
        Assert.Equal(new[] { "News", "Sports" }, result.LiveCategories.Select(c => c.category_name));
        Assert.Equal(new[] { "501", "502" }, result.Series.Select(s => s.series_id));
        Assert.Equal("127.0.0.1", result.ServerUrl);
        Assert.Equal(_standIn.Port.ToString(), result.ServerPort);
        Assert.Equal("Active", result.UserInfo.status);
        // exp_date is compared as the exact text the server sent.
        Assert.Equal("1924992000", result.UserInfo.exp_date);
    }

    [Fact]
    public async Task SignInRefusesOrFallsBackToThePanel()
    {
        Assert.Equal('0', (await XtreamService.LoadXtreamAsync(_standIn.Server, User, "wrong", Api, None)).Kind);
        Assert.Equal('0', (await XtreamService.LoadXtreamAsync("", User, Password, Api, None)).Kind);

        PlaylistResult panel = await XtreamService.LoadXtreamAsync(_standIn.Server, User, Password, "missing.php", None);
        Assert.Equal("viewer", panel.UserInfo.username);
        Assert.Equal(_standIn.Port.ToString(), panel.ServerPort);
    }

    [Fact]
    public async Task MoviesOfACategoryAreNumberedFromOne()
    {
        PlaylistResult result = await XtreamService.LoadChannelsAsync(_standIn.Server, User, Password, Api, "10", None);

        Assert.Equal('V', result.Kind);
        var movies = result.Items.Cast<M3UEntry>().ToList();
        Assert.Equal(new[] { 1, 2 }, movies.Select(m => m.Index));
        Assert.Equal(new[] { "1001", "1002" }, movies.Select(m => m.StreamId));
        Assert.Equal("mkv", movies[1].ContainerExtension);
        Assert.All(movies, m => Assert.Equal(AppConfig.Instance.LogoSize, m.LogoSize));
        Assert.Equal(3, (await XtreamService.LoadChannelsAsync(_standIn.Server, User, Password, Api, null, None)).Items.Count);
    }

    [Fact]
    public async Task LiveChannelsOfACategory()
    {
        // Category "1" holds two live channels; an empty category must give all three.
        PlaylistResult result = await XtreamService.LoadFilteredChannelsAsync(_standIn.Server, User, Password, Api, "1", None);

        Assert.Equal('L', result.Kind);
        Assert.Equal(new[] { "City News", "World News" }, result.Items.Cast<M3UEntry>().Select(c => c.Name));
        Assert.All(result.Items.Cast<M3UEntry>(), c => Assert.Equal(StreamKind.Live, c.Kind));
        Assert.Equal(3, (await XtreamService.LoadFilteredChannelsAsync(_standIn.Server, User, Password, Api, "", None)).Items.Count);
    }

    [Fact]
    public async Task EpisodesOfBothSeasonsAreNumberedFromOne()
    {
        PlaylistResult result = await XtreamService.LoadSeriesAsync(_standIn.Server, User, Password, Api, "501", None);

        Assert.Equal('S', result.Kind);
        var episodes = result.Items.Cast<M3UEntry>().ToList();
        // Two seasons load as one run numbered 1 to 3; the episode's plot and image become
        // Description and Logo.
        Assert.Equal(new[] { 1, 2, 3 }, episodes.Select(e => e.Index));
        Assert.Equal(new[] { "5011", "5012", "5021" }, episodes.Select(e => e.StreamId));
        Assert.All(episodes, e => Assert.Equal("series", e.MediaType));
        Assert.Equal("The keeper comes back.", episodes[2].Description);
        Assert.Equal("http://127.0.0.1/stills/5021.jpg", episodes[2].Logo);
        // An empty series id must give Kind '0', not an exception.
        Assert.Equal('0', (await XtreamService.LoadSeriesAsync(_standIn.Server, User, Password, Api, "", None)).Kind);
    }

    [Fact]
    public async Task EpgPageHoldsOnlyThatStream()
    {
        var listings = await XtreamService.GetEpgPageAsync(_standIn.Server, User, Password, Api, "101", None);

        Assert.Equal(new[] { "Morning Bulletin", "Midday Report" }, listings.Select(l => l.title));
        // An empty server must make the EPG page null rather than throw.
        Assert.Null(await XtreamService.GetEpgPageAsync("", User, Password, Api, "101", None));
    }

    [Fact]
    public async Task OtherQueriesGiveTheServersData()
    {
        Assert.Equal(new[] { "Drama", "Comedy" }, (await XtreamService.GetVodCategoriesAsync(_standIn.Server, User, Password, Api, None)).Select(c => c.category_name));
        Assert.Equal(2, (await XtreamService.GetSeriesByCategoryAsync(_standIn.Server, User, Password, Api, "20", None)).Count);
        Assert.Equal("127.0.0.1", (await XtreamService.GetPanelAsync(_standIn.Server, User, Password, Api, None)).server_info.url);
        Assert.Equal("Active", (await XtreamService.GetUserInfoAsync(_standIn.Server, User, Password, Api, None)).user_info.status);
    }

    [Fact]
    public void BuildApiUrlPlacesEachPart()
    {
        // The expected layout is scheme, host, a path word that follows the kind, user, password,
        // then id with extension and any suffix; an empty host gives "".
        Assert.Equal("http://host:80/live/user/pass/7.ts",
            XtreamService.BuildApiUrl("host:80", "user", "pass", "7", "ts", StreamKind.Live, "live", null, "http://"));
        Assert.Equal("http://host:80/movie/user/pass/7.mp4",
            XtreamService.BuildApiUrl("host:80", "user", "pass", "7", "mp4", StreamKind.Movie, "movie", null, "http://"));
        Assert.Equal("http://host:80/series/user/pass/7.mkv?x=1",
            XtreamService.BuildApiUrl("host:80", "user", "pass", "7", "mkv", StreamKind.Series, "series", "?x=1", "http://"));
        Assert.Equal("", XtreamService.BuildApiUrl("", "user", "pass", "7", "ts", StreamKind.Live, "live", null, "http://"));
    }
}
