/*
 * Maps fixed integer ids to fixed text: a message for an uninitialized dispatcher, property names,
 * and composite-format templates for Xtream API requests and stream addresses. GetString reads
 * through the dictionary indexer, so an id that is not listed throws KeyNotFoundException.
 */
using System.Collections.Generic;

public static class LocalizedStrings
{
	private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
	{
		{ 1309276391, "items" },
		{ 1309276412, "Count" },
		{ 1309276360, "Item[]" },
		{ 1309272219, "The dispatcher is not initialized; call InitializeDispatcher first." },
		{ 1309268217, "series" },
		{ 1309268212, "{0}{1}/live/{2}/{3}/{4}.{5}" },
		{ 1309268108, "{0}{1}/{3}/{2}/{4}/{5}.{6}" },
		{ 1309268180, "{0}{1}/{3}/{2}/{4}/{5}.{6}{7}" },
		{ 1309268064, "{0}/{3}?username={1}&password={2}" },
		{ 1309267765, "{0}/panel_api.php?username={1}&password={2}" },
		{ 1309266830, "{0}/{3}?username={1}&password={2}&action=get_user_info" },
		{ 1309267696, "{0}/{3}?username={1}&password={2}&action=get_live_categories" },
		{ 1309267398, "{0}/{3}?username={1}&password={2}&action=get_vod_categories" },
		{ 1309268002, "{0}/{3}?username={1}&password={2}&action=get_series_categories" },
		{ 1309267608, "{0}/{3}?username={1}&password={2}&action=get_live_streams" },
		{ 1309267491, "{0}/{3}?username={1}&password={2}&action=get_live_streams&category_id={4}" },
		{ 1309267913, "{0}/{3}?username={1}&password={2}&action=get_vod_streams" },
		{ 1309267859, "{0}/{3}?username={1}&password={2}&action=get_vod_streams&category_id={4}" },
		{ 1309267299, "{0}/{3}?username={1}&password={2}&action=get_series" },
		{ 1309267251, "{0}/{3}?username={1}&password={2}&action=get_series&category_id={4}" },
		{ 1309267155, "{0}/{3}?username={1}&password={2}&action=get_series_info&series_id={4}" },
		{ 1309267056, "{0}/{3}?username={1}&password={2}&action=get_simple_data_table&stream_id={4}" },
		{ 1309266967, "{0}/{3}?username={1}&password={2}&action=get_short_epg&stream_id={4}" },
	};

	public static string GetString(int id)
	{
		return Strings[id];
	}
}
