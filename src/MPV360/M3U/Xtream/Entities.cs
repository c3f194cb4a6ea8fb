/*
 * These are plain classes that Json.NET fills from the Xtream API's JSON, matching public fields
 * to JSON keys by name, which is why the fields keep the snake_case spelling. MediaType is the
 * only field renamed, taking its value from "stream_type" through the attribute. XtreamPlayerApi
 * and XtreamPanel share one shape for the player and panel sign-in answers. A series' episodes
 * arrive grouped in an object whose keys each hold a list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace sfvip_player.M3U.Xtream.Entities
{
    public class XtreamUserInfo
    {
        public string status;
        public string active_cons;
        public string max_connections;
        public string exp_date;
        public string username;
        public string password;
    }

    public class XtreamServerInfo
    {
        public string url;
        public string port;
    }

    public class XtreamPlayerApi
    {
        public XtreamUserInfo user_info;
        public XtreamServerInfo server_info;
    }

    public class XtreamPanel
    {
        public XtreamUserInfo user_info;
        public XtreamServerInfo server_info;
    }

    public class XtreamCategory
    {
        public string category_id;
        public string category_name;
    }

    public class XtreamSeries
    {
        public string series_id;
        public string name;
    }

    public class XtreamChannels
    {
        /// <summary>
        /// Unlike the other ids here, stream_id is an int; ChannelLogoContext turns it back into
        /// text for M3UEntry.StreamId.
        /// </summary>
        public int stream_id;
        public string name;
        public string stream_icon;
        public string container_extension;

        [JsonProperty("stream_type")]
        public string MediaType;
    }

    public class XtreamSeriesInfo
    {
        /// <summary>
        /// One list per JSON key; the tests expect two such lists to load as one run numbered 1 to
        /// 3 in the order the lists come.
        /// </summary>
        public Dictionary<string, List<XtreamSeriesEpisode>> episodes;
    }

    public class XtreamSeriesEpisode
    {
        public string id;
        public string title;
        public string container_extension;
        public XtreamSeriesEpisodeInfo info;
    }

    public class XtreamSeriesEpisodeInfo
    {
        public string movie_image;
        public string plot;
    }

    /// <summary>
    /// Start and end stay as the strings the server sent; nothing here parses them as times.
    /// </summary>
    public class XtreamEpgListings
    {
        public string title;
        public string start;
        public string end;
    }
}
