/*
 * Adds a movie from the Xtream movie list to the entry list shared through the enclosing loader.
 */
using sfvip_player.M3U.Models;
using sfvip_player.M3U.Xtream.Entities;

public sealed partial class XtreamService
{
    private sealed partial class ChannelLogoContext
    {
        public void AddMovieEntry(XtreamChannels channel, int index)
        {
            // The caller supplies the index; description and duration stay null and 0.
            Holder.Entries.Add(new M3UEntry(index, channel.name, channel.stream_id.ToString(), channel.stream_icon, LogoSize, channel.container_extension, channel.MediaType, null, 0, StreamKind.Movie));
        }
    }
}
