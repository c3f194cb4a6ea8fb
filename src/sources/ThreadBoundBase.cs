/// <summary>
/// Declares an empty generic abstract class and four interfaces, none with members.
/// </summary>
internal abstract class ThreadBoundBase<T>
{
}

internal interface IOperation
{
}

internal interface IValueSource<T>
{
}

internal interface ICompletable
{
}

internal interface IScheduled
{
}
