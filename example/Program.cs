// Signs in to an Xtream server, then prints the account, the live categories, the first
// category's channels with their play URLs, and the episodes of the first series.
using sfvip_player.M3U.Models;
using sfvip_player.M3U.Xtream.Entities;
using System;
using System.Linq;
using System.Threading;

/// <summary>
/// Main blocks on each asynchronous load, so the console program runs each request in turn and
/// keeps the order the listing is printed in.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Server, username and password come from the first three arguments; with fewer, the array
        // index throws before any request is made.
        string server = args[0], username = args[1], password = args[2];
        const string api = "player_api.php";
        CancellationToken token = CancellationToken.None;

        // GetAwaiter().GetResult() rethrows a failed load's own exception rather than wrapping it
        // in an AggregateException.
        PlaylistResult account = XtreamService.LoadXtreamAsync(server, username, password, api, token).GetAwaiter().GetResult();
        // Kind 'X' marks a completed sign-in; the service tests show '0' for a wrong password or
        // an empty server.
        if (account.Kind != 'X')
        {
            Console.WriteLine("Sign-in failed.");
            return;
        }
        Console.WriteLine("Account {0}: {1}, expires {2}", account.UserInfo.username, account.UserInfo.status, account.UserInfo.exp_date);
        foreach (XtreamCategory category in account.LiveCategories)
            Console.WriteLine("Live category {0}: {1}", category.category_id, category.category_name);

        // An empty live category list makes the [0] index throw here, before any channel is
        // requested.
        PlaylistResult live = XtreamService.LoadFilteredChannelsAsync(server, username, password, api, account.LiveCategories[0].category_id, token).GetAwaiter().GetResult();
        var channels = new BulkObservableCollection<M3UEntry>();
        // The dispatcher must be initialized before RunOnDispatcher, which otherwise throws
        // InvalidOperationException, as the dispatcher tests check.
        DispatcherHelper.InitializeDispatcher();
        DispatcherHelper.RunOnDispatcher(() => channels.LoadItems(live.Items.Cast<M3UEntry>(), LoadMode.Replace, token));
        string host = account.ServerUrl + ":" + account.ServerPort;
        foreach (M3UEntry channel in channels)
            Console.WriteLine("{0}. {1}  {2}", channel.Index, channel.Name, XtreamService.BuildApiUrl(host, username, password, channel.StreamId, "ts", channel.Kind, "live", null, "http://"));

        PlaylistResult episodes = XtreamService.LoadSeriesAsync(server, username, password, api, account.Series[0].series_id, token).GetAwaiter().GetResult();
        Console.WriteLine("Episodes of {0}:", account.Series[0].name);
        foreach (M3UEntry episode in episodes.Items)
            Console.WriteLine("{0}. {1}: {2}", episode.Index, episode.Name, episode.Description);
    }
}
