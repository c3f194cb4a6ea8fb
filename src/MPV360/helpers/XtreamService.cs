/*
 * Fetches data from a remote JSON player API over HTTP and turns it into PlaylistResult objects
 * and playback URLs. Each public loader runs its work on the thread pool through Task.Run, calls
 * one or more typed getters, and packs the outcome into a PlaylistResult tagged with a single
 * character. A blank server short-circuits to a result tagged '0'. Every typed getter goes through
 * GetJsonObject, which picks a URL format by ApiAction in getApiUrl, downloads the body with
 * GetContentAsync and deserializes it with JsonParser. A failed request becomes an empty body, so
 * getters return null instead of throwing, and BuildApiUrl separately composes stream playback
 * URLs.
 */
using libmpv.Extensions;
using libmpv.Json;
using sfvip_player.M3U.Models;
using sfvip_player.M3U.Xtream.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

public sealed partial class XtreamService
{
    #region Xtream Login

    /// <summary>
    /// Loads account data, series categories, live categories and the series list for one login. It
    /// returns the '0'-tagged empty result when the server is blank or when neither the account nor
    /// the server info request yields an object. Otherwise the 'X' result carries the url and port
    /// from server_info and a MagUserInfo built from user_info. The three list requests run one
    /// after another, and any of them may come back null on its own without stopping the others.
    /// </summary>
    public static async Task<PlaylistResult> LoadXtreamAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        if (StringExtensions.IsNullOrEmpty(server))
            return new PlaylistResult(null, null, null, null, '0', null, null, null, null);
        return await Task.Run(async () =>
        {
            XtreamPlayerApi _playerApi = await GetPlayerApiAsync(server, username, password, actionName, token);
            if (_playerApi == null)
                return new PlaylistResult(null, null, null, null, '0', null, null, null, null);

            // Only these six user_info fields are carried into the result; any other account
            // fields in the response are dropped here.
            var _userInfo = new MagUserInfo
            {
                status = _playerApi.user_info.status,
                active_cons = _playerApi.user_info.active_cons,
                max_connections = _playerApi.user_info.max_connections,
                exp_date = _playerApi.user_info.exp_date,
                username = _playerApi.user_info.username,
                password = _playerApi.user_info.password
            };
            List<XtreamCategory> _seriesCategories = await GetSeriesCategoriesAsync(server, username, password, actionName, token);
            List<XtreamCategory> _liveCategories = await GetLiveCategoriesAsync(server, username, password, actionName, token);
            List<XtreamSeries> _series = await GetSeriesAsync(server, username, password, actionName, token);
            return new PlaylistResult(null, _seriesCategories, _liveCategories, _series, 'X', null, _playerApi.server_info.url, _playerApi.server_info.port, _userInfo);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Loads VOD streams, either for one category when filter is non-empty or all of them
    /// otherwise, and returns them as 'V'-tagged entries. Entries are added through
    /// ChannelLogoContext.AddMovieEntry, which reaches the shared list through the context's Holder
    /// and also gets the logo size from it.
    /// </summary>
    public static async Task<PlaylistResult> LoadChannelsAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        if (StringExtensions.IsNullOrEmpty(server))
            return new PlaylistResult(null, null, null, null, '0', null, null, null, null);
        return await Task.Run(async () =>
        {
            // The holder's list starts null, so an empty or failed download yields a result whose
            // entry list is null rather than an empty list.
            var _holder = new ChannelEntryHolder();
            _holder.Entries = null;
            List<XtreamChannels> _channels;
            if (StringExtensions.Any(filter))
                _channels = await GetVodStreamsByCategoryAsync(server, username, password, actionName, filter, token);
            else
                _channels = await GetVodStreamsAsync(server, username, password, actionName, token);

            if (_channels != null && _channels.Count > 0)
            {
                // Both context fields are set before the enumeration starts, and LogoSize is read
                // from the configuration once per load rather than once per channel.
                var _context = new ChannelLogoContext();
                _context.Holder = _holder;
                _context.LogoSize = AppConfig.Instance.LogoSize;
                // The list is created through Holder, the same object whose Entries is returned
                // below, so entries added by AddMovieEntry end up in the result.
                _context.Holder.Entries = new List<M3UEntry>(_channels.Count);
                AsyncEnumerableExtensions.ForEachEnumerable<XtreamChannels>(_channels, _context.AddMovieEntry, 1, token);
            }
            return new PlaylistResult(null, _holder.Entries, null, null, 'V', null, null, null, null);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Works like LoadChannelsAsync but for live streams, tagged 'L', with the entries built
    /// inline. Each entry gets the index passed by ForEachEnumerable, the stream id as text, the
    /// channel's icon, container and media type, and StreamKind.Live. An empty or failed download
    /// leaves the entry list null.
    /// </summary>
    public static async Task<PlaylistResult> LoadFilteredChannelsAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        if (StringExtensions.IsNullOrEmpty(server))
            return new PlaylistResult(null, null, null, null, '0', null, null, null, null);
        return await Task.Run(async () =>
        {
            List<M3UEntry> _entries = null;
            List<XtreamChannels> _channels;
            if (StringExtensions.Any(filter))
                _channels = await GetLiveStreamsByCategoryAsync(server, username, password, actionName, filter, token);
            else
                _channels = await GetLiveStreamsAsync(server, username, password, actionName, token);

            if (_channels != null && _channels.Count > 0)
            {
                double _logoSize = AppConfig.Instance.LogoSize;
                _entries = new List<M3UEntry>(_channels.Count);
                AsyncEnumerableExtensions.ForEachEnumerable<XtreamChannels>(_channels, (channel, index) =>
                    _entries.Add(new M3UEntry(index, channel.name, channel.stream_id.ToString(), channel.stream_icon, _logoSize, channel.container_extension, channel.MediaType, null, 0, StreamKind.Live)),
                    1, token);
            }
            return new PlaylistResult(null, _entries, null, null, 'L', null, null, null, null);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Both server and filter must be non-empty, because filter is the series id sent with the
    /// SeriesInfo request. The episodes of every season in the response are flattened into one
    /// 'S'-tagged list of StreamKind.Series entries.
    /// </summary>
    public static async Task<PlaylistResult> LoadSeriesAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        if (StringExtensions.IsNullOrEmpty(server) || StringExtensions.IsNullOrEmpty(filter))
            return new PlaylistResult(null, null, null, null, '0', null, null, null, null);
        return await Task.Run(async () =>
        {
            List<M3UEntry> _entries = null;
            XtreamSeriesInfo _seriesInfo = await GetSeriesInfoAsync(server, username, password, actionName, filter, token);
            if (_seriesInfo?.episodes != null && _seriesInfo.episodes.Count > 0)
            {
                // The counter is shared across all seasons, so numbering continues rather than
                // restarting. For example, seasons of 3 and 2 episodes give indexes 1 to 5 in
                // enumeration order.
                int _index = 1;
                double _logoSize = AppConfig.Instance.LogoSize;
                // The initial capacity is the number of seasons, not episodes; the list grows as
                // episodes are added.
                _entries = new List<M3UEntry>(_seriesInfo.episodes.Count);
                AsyncEnumerableExtensions.ForEachEnumerable<KeyValuePair<string, List<XtreamSeriesEpisode>>>(_seriesInfo.episodes, season =>
                    AsyncEnumerableExtensions.ForEachEnumerable<XtreamSeriesEpisode>(season.Value, episode =>
                        _entries.Add(new M3UEntry(_index++, episode.title, episode.id.ToString(), episode.info?.movie_image, _logoSize, episode.container_extension, LocalizedStrings.GetString(1309268217), episode.info?.plot, 0, StreamKind.Series)),
                        token),
                    token);
            }
            return new PlaylistResult(null, _entries, null, null, 'S', null, null, null, null);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Tries the AccountInfo request first and falls back to the PlayerApi request only when the
    /// first returns null, from a failed request or an empty body. It returns null when both fail
    /// or when the server is blank.
    /// </summary>
    public static async Task<XtreamPlayerApi> GetPlayerApiAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        if (StringExtensions.IsNullOrEmpty(server))
            return null;
        return await Task.Run(async () =>
        {
            XtreamPlayerApi _result = await GetAccountInfoAsync(server, username, password, actionName, token);
            if (_result == null)
            {
                _result = await GetServerInfoAsync(server, username, password, actionName, token);
            }
            return _result;
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// A blank server gives null without any request; otherwise filter is sent as the parameter of
    /// the EpgByStream request.
    /// </summary>
    public static async Task<List<XtreamEpgListings>> GetEpgPageAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        if (StringExtensions.IsNullOrEmpty(server))
            return null;
        return await Task.Run(async () => await GetEpgRangeAsync(server, username, password, actionName, filter, token), token).ConfigureAwait(false);
    }

    /// <summary>
    /// Builds a playback URL from a format string chosen by kind and by whether suffix is empty,
    /// and returns an empty string for a blank server. The argument lists differ. Live without a
    /// suffix leaves out mediaPath and passes six values. Every other case puts mediaPath between
    /// username and password. Once suffix is non-empty, live and non-live use the same format, so
    /// kind no longer changes the result.
    /// </summary>
    public static string BuildApiUrl(string server, string username, string password, string streamId, string extension, StreamKind kind, string mediaPath, string suffix, string prefix)
    {
        if (StringExtensions.IsNullOrEmpty(server))
            return StringExtensions.Empty;
        if (kind == StreamKind.Live)
        {
            // For example, kind Live with an empty suffix formats prefix, server, username,
            // password, streamId and extension, in that order.
            if (StringExtensions.IsNullOrEmpty(suffix))
                return string.Format(LocalizedStrings.GetString(1309268212), prefix, server, username, password, streamId, extension);
            return string.Format(LocalizedStrings.GetString(1309268180), prefix, server, username, mediaPath, password, streamId, extension, suffix);
        }
        // Non-live kinds without a suffix pass seven values, adding mediaPath between username and
        // password.
        if (StringExtensions.IsNullOrEmpty(suffix))
            return string.Format(LocalizedStrings.GetString(1309268108), prefix, server, username, mediaPath, password, streamId, extension);
        return string.Format(LocalizedStrings.GetString(1309268180), prefix, server, username, mediaPath, password, streamId, extension, suffix);
    }

    /// <summary>
    /// Each getter below maps to one ApiAction. A filter is passed only for the by-category, series
    /// info and EPG range requests.
    /// </summary>
    public static async Task<XtreamPlayerApi> GetAccountInfoAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<XtreamPlayerApi>(server, username, password, actionName, null, ApiAction.AccountInfo, token);
    }

    public static async Task<XtreamPlayerApi> GetServerInfoAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<XtreamPlayerApi>(server, username, password, actionName, null, ApiAction.PlayerApi, token);
    }

    /// <summary>
    /// Same PlayerApi request as GetServerInfoAsync, but deserialized into XtreamPanel instead of
    /// XtreamPlayerApi.
    /// </summary>
    public static async Task<XtreamPanel> GetPanelAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<XtreamPanel>(server, username, password, actionName, null, ApiAction.PlayerApi, token);
    }

    public static async Task<List<XtreamCategory>> GetLiveCategoriesAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamCategory>>(server, username, password, actionName, null, ApiAction.LiveCategories, token);
    }

    public static async Task<List<XtreamChannels>> GetLiveStreamsAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamChannels>>(server, username, password, actionName, null, ApiAction.LiveStreams, token);
    }

    public static async Task<List<XtreamChannels>> GetLiveStreamsByCategoryAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamChannels>>(server, username, password, actionName, filter, ApiAction.LiveStreamsByCategory, token);
    }

    public static async Task<List<XtreamCategory>> GetVodCategoriesAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamCategory>>(server, username, password, actionName, null, ApiAction.VodCategories, token);
    }

    public static async Task<List<XtreamSeries>> GetSeriesAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamSeries>>(server, username, password, actionName, null, ApiAction.Series, token);
    }

    public static async Task<List<XtreamSeries>> GetSeriesByCategoryAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamSeries>>(server, username, password, actionName, filter, ApiAction.SeriesByCategory, token);
    }

    public static async Task<XtreamSeriesInfo> GetSeriesInfoAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        return await GetJsonObject<XtreamSeriesInfo>(server, username, password, actionName, filter, ApiAction.SeriesInfo, token);
    }

    public static async Task<List<XtreamChannels>> GetVodStreamsAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamChannels>>(server, username, password, actionName, null, ApiAction.VodStreams, token);
    }

    public static async Task<List<XtreamChannels>> GetVodStreamsByCategoryAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamChannels>>(server, username, password, actionName, filter, ApiAction.VodStreamsByCategory, token);
    }

    public static async Task<List<XtreamCategory>> GetSeriesCategoriesAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamCategory>>(server, username, password, actionName, null, ApiAction.SeriesCategories, token);
    }

    public static async Task<List<XtreamEpgListings>> GetEpgListingsAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        // Passes a null filter; string.Format renders a null argument as an empty string, so the
        // ShortEpg format receives an empty value in its filter slot.
        return await GetJsonObject<List<XtreamEpgListings>>(server, username, password, actionName, null, ApiAction.ShortEpg, token);
    }

    public static async Task<List<XtreamEpgListings>> GetEpgRangeAsync(string server, string username, string password, string actionName, string filter, CancellationToken token)
    {
        return await GetJsonObject<List<XtreamEpgListings>>(server, username, password, actionName, filter, ApiAction.EpgByStream, token);
    }

    public static async Task<XtreamPlayerApi> GetUserInfoAsync(string server, string username, string password, string actionName, CancellationToken token)
    {
        return await GetJsonObject<XtreamPlayerApi>(server, username, password, actionName, null, ApiAction.UserInfo, token);
    }

    /// <summary>
    /// The single request path behind all the typed getters. An empty body, including one from any
    /// failed request, gives default(T), which is null for the list and object types used here. The
    /// Uri constructor throws on a string that is not a valid absolute URI, and that exception is
    /// not caught in this method.
    /// </summary>
    private static async Task<T> GetJsonObject<T>(string server, string username, string password, string actionName, string filter, ApiAction action, CancellationToken token)
    {
        var _jsonpublicapi = new Uri(getApiUrl(server, username, password, actionName, filter, action));
        var content = await GetContentAsync(_jsonpublicapi, token);
        return !StringExtensions.Any(content) ? default(T) : JsonParser.FromJson<T>(content);
    }

    /// <summary>
    /// Chooses a format string by action and fills it with server, username, password and
    /// actionName in that order, plus filter as the fifth argument for the parameterized requests.
    /// Every ApiAction member has its own case, so the default branch is reached only for a value
    /// outside the enum.
    /// </summary>
    private static string getApiUrl(string server, string username, string password, string actionName, string filter, ApiAction action)
    {
        switch (action)
        {
            case ApiAction.AccountInfo:
                return string.Format(LocalizedStrings.GetString(1309268064), server, username, password, actionName);
            case ApiAction.SeriesCategories:
                return string.Format(LocalizedStrings.GetString(1309268002), server, username, password, actionName);
            case ApiAction.VodStreams:
                return string.Format(LocalizedStrings.GetString(1309267913), server, username, password, actionName);
            case ApiAction.VodStreamsByCategory:
                return string.Format(LocalizedStrings.GetString(1309267859), server, username, password, actionName, filter);
            case ApiAction.PlayerApi:
                return string.Format(LocalizedStrings.GetString(1309267765), server, username, password, actionName);
            case ApiAction.LiveCategories:
                return string.Format(LocalizedStrings.GetString(1309267696), server, username, password, actionName);
            case ApiAction.LiveStreams:
                return string.Format(LocalizedStrings.GetString(1309267608), server, username, password, actionName);
            case ApiAction.LiveStreamsByCategory:
                return string.Format(LocalizedStrings.GetString(1309267491), server, username, password, actionName, filter);
            case ApiAction.VodCategories:
                return string.Format(LocalizedStrings.GetString(1309267398), server, username, password, actionName);
            case ApiAction.Series:
                return string.Format(LocalizedStrings.GetString(1309267299), server, username, password, actionName);
            case ApiAction.SeriesByCategory:
                return string.Format(LocalizedStrings.GetString(1309267251), server, username, password, actionName, filter);
            case ApiAction.SeriesInfo:
                return string.Format(LocalizedStrings.GetString(1309267155), server, username, password, actionName, filter);
            case ApiAction.EpgByStream:
                return string.Format(LocalizedStrings.GetString(1309267056), server, username, password, actionName, filter);
            case ApiAction.ShortEpg:
                return string.Format(LocalizedStrings.GetString(1309266967), server, username, password, actionName, filter);
            case ApiAction.UserInfo:
                return string.Format(LocalizedStrings.GetString(1309266830), server, username, password, actionName);
            default:
                return StringExtensions.Empty;
        }
    }

    #endregion

    /// <summary>
    /// Performs a blocking HTTP GET that follows redirects and reads the whole body as text. Any
    /// exception is swallowed and turned into an empty string, including the WebException that
    /// GetResponse raises for error status codes. Callers therefore cannot tell a failed request
    /// from an empty body.
    /// </summary>
    private static string GetContent(Uri uriLink)
    {
        try
        {
            var httpRequest = (HttpWebRequest)WebRequest.Create(uriLink);
            httpRequest.AllowAutoRedirect = true;

            using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            using (var _sr = new StreamReader(
                httpResponse.GetResponseStream() ?? throw new InvalidOperationException(),
                detectEncodingFromByteOrderMarks: true))
            {
                return _sr.ReadToEnd();
            }
        }
        catch
        {
            return StringExtensions.Empty;
        }
    }

    /// <summary>
    /// Moves the blocking GetContent call onto the thread pool. The token is checked only before
    /// the work starts; a request that is already running is not cancelled by it.
    /// </summary>
    private static async Task<string> GetContentAsync(Uri uriLink, CancellationToken cancellationToken)
    {
        return await Task.Run(() => GetContent(uriLink), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Selects the URL format in getApiUrl; the byte backing keeps each value to a single byte.
    /// </summary>
    private enum ApiAction : byte
    {
        AccountInfo,
        PlayerApi,
        LiveStreams,
        LiveStreamsByCategory,
        LiveCategories,
        Series,
        SeriesByCategory,
        VodCategories,
        SeriesInfo,
        VodStreams,
        VodStreamsByCategory,
        SeriesCategories,
        ShortEpg,
        EpgByStream,
        UserInfo
    }

    /// <summary>
    /// Reference box around the entry list so that LoadChannelsAsync and ChannelLogoContext share
    /// one list instance through the same holder.
    /// </summary>
    private sealed class ChannelEntryHolder
    {
        public List<M3UEntry> Entries;
    }

    private sealed partial class ChannelLogoContext
    {
        /// <summary>
        /// Logo size copied from AppConfig.Instance.LogoSize when the load starts and used for
        /// every entry in that load.
        /// </summary>
        public double LogoSize;
        public ChannelEntryHolder Holder;
    }
}
