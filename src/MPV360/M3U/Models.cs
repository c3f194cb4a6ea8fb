/*
 * Holds the immutable results of playlist loading, each set once in its constructor and read
 * through getters. M3UEntry is one playable item: a live channel, movie or episode, with its
 * number, stream id, logo, container extension and StreamKind. PlaylistResult bundles a load's
 * items with the account's live categories, its series list, the server address and port, and the
 * user info. Its one-character Kind tells callers which load ran or whether it failed; the tests
 * expect 'X' for sign-in, 'L' for live, 'V' for movies, 'S' for episodes and '0' for failure.
 */
using sfvip_player.M3U.Xtream.Entities;
using System.Collections;
using System.Collections.Generic;

namespace sfvip_player.M3U.Models
{
    public enum StreamKind
    {
        Live,
        Movie,
        Series
    }

    public sealed class M3UEntry
    {
        /// <summary>
        /// The arguments are positional and several are strings, so passing streamId, logo or
        /// containerExtension in the wrong order still compiles; ChannelLogoContext passes null for
        /// description and 0 for duration.
        /// </summary>
        public M3UEntry(int index, string name, string streamId, string logo, double logoSize, string containerExtension, string mediaType, string description, int duration, StreamKind kind)
        {
            Index = index;
            Name = name;
            StreamId = streamId;
            Logo = logo;
            LogoSize = logoSize;
            ContainerExtension = containerExtension;
            MediaType = mediaType;
            Description = description;
            Duration = duration;
            Kind = kind;
        }

        /// <summary>
        /// The tests expect numbering from 1 within a load, continuing across seasons, so three
        /// episodes in two seasons are numbered 1, 2 and 3.
        /// </summary>
        public int Index { get; }
        public string Name { get; }
        /// <summary>
        /// Kept as text even when the server sends a number; it becomes the last path segment of a
        /// stream URL built by BuildApiUrl.
        /// </summary>
        public string StreamId { get; }
        public string Logo { get; }
        public double LogoSize { get; }
        public string ContainerExtension { get; }
        public string MediaType { get; }
        public string Description { get; }
        public int Duration { get; }
        public StreamKind Kind { get; }
    }

    public sealed class PlaylistResult
    {
        /// <summary>
        /// Items is a non-generic IList, so callers cast its elements to M3UEntry, as Program and
        /// the tests do.
        /// </summary>
        public PlaylistResult(string source, IList items, List<XtreamCategory> liveCategories, List<XtreamSeries> series, char kind, string epgUrl, string serverUrl, string serverPort, MagUserInfo userInfo)
        {
            Source = source;
            Items = items;
            LiveCategories = liveCategories;
            Series = series;
            Kind = kind;
            EpgUrl = epgUrl;
            ServerUrl = serverUrl;
            ServerPort = serverPort;
            UserInfo = userInfo;
        }

        public string Source { get; }
        public IList Items { get; }
        public List<XtreamCategory> LiveCategories { get; }
        public List<XtreamSeries> Series { get; }
        public char Kind { get; }
        public string EpgUrl { get; }
        public string ServerUrl { get; }
        public string ServerPort { get; }
        public MagUserInfo UserInfo { get; }
    }

    /// <summary>
    /// Same fields as XtreamUserInfo, all kept as the strings the server sent; the tests compare
    /// exp_date as text.
    /// </summary>
    public sealed class MagUserInfo
    {
        public string status;
        public string active_cons;
        public string max_connections;
        public string exp_date;
        public string username;
        public string password;
    }
}
