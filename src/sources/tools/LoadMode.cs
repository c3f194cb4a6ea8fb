/// <summary>
/// Chooses whether LoadItems first clears the collection (Replace) or adds after its items
/// (Append).
/// </summary>
public enum LoadMode
{
	Replace,
	Append
}
