/*
 * Keeps one process-wide dispatcher in a static field and sends actions to it, either queued
 * without waiting or run synchronously, with optional priority and cancellation.
 * InitializeDispatcher must run first, on the thread whose dispatcher should be captured. Every
 * dispatch method calls EnsureDispatcher, which throws InvalidOperationException until then, or
 * after ResetDispatcher clears the field.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

public static class DispatcherHelper
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static Dispatcher _dispatcher;

	public static Dispatcher GetDispatcher()
	{
		return _dispatcher;
	}

	private static void SetDispatcher(Dispatcher dispatcher)
	{
		_dispatcher = dispatcher;
	}

	/// <summary>
	/// Runs the action inline when the caller is already on the dispatcher thread; otherwise it
	/// queues the action at Normal priority and returns without waiting.
	/// </summary>
	public static void RunOnDispatcher(Action action)
	{
		EnsureDispatcher();
		if (GetDispatcher().CheckAccess())
		{
			action();
		}
		else
		{
			GetDispatcher().BeginInvoke(DispatcherPriority.Normal, action);
		}
	}

	private static void EnsureDispatcher()
	{
		if (GetDispatcher() == null)
		{
			throw new InvalidOperationException(LocalizedStrings.GetString(1309272219));
		}
	}

	/// <summary>
	/// Queues at Send, the highest priority, and returns the operation so callers can wait on or
	/// inspect it.
	/// </summary>
	public static DispatcherOperation BeginSend(Action action)
	{
		EnsureDispatcher();
		return GetDispatcher().BeginInvoke(DispatcherPriority.Send, action);
	}

	public static DispatcherOperation PostWithPriority(Action action, DispatcherPriority priority)
	{
		EnsureDispatcher();
		return GetDispatcher().BeginInvoke(priority, action);
	}

	/// <summary>
	/// On a foreign thread this blocks until the dispatcher has run the action; on the dispatcher
	/// thread it runs directly.
	/// </summary>
	public static void InvokeOnDispatcher(Action action)
	{
		EnsureDispatcher();
		if (!GetDispatcher().CheckAccess())
		{
			GetDispatcher().Invoke(action);
		}
		else
		{
			action();
		}
	}

	public static void InvokeBlocking(Action action)
	{
		EnsureDispatcher();
		GetDispatcher().Invoke(action);
	}

	public static void InvokeWithPriority(Action action, DispatcherPriority priority)
	{
		EnsureDispatcher();
		GetDispatcher().Invoke(action, priority, CancellationToken.None);
	}

	public static void InvokeCancellable(Action action, CancellationToken cancellationToken)
	{
		EnsureDispatcher();
		GetDispatcher().Invoke(action, DispatcherPriority.Send, cancellationToken);
	}

	public static void InvokeWithPriorityAndCancellation(Action action, DispatcherPriority priority, CancellationToken cancellationToken)
	{
		EnsureDispatcher();
		GetDispatcher().Invoke(action, priority, cancellationToken);
	}

	public static T InvokeFunc<T>(Func<T> func, DispatcherPriority priority)
	{
		EnsureDispatcher();
		return GetDispatcher().Invoke(func, priority, CancellationToken.None);
	}

	public static void InitializeDispatcher()
	{
		// Re-captures only when nothing is stored or the stored dispatcher's thread has ended, so
		// a call from a second thread keeps a live dispatcher.
		if (GetDispatcher() == null || !GetDispatcher().Thread.IsAlive)
		{
			SetDispatcher(Dispatcher.CurrentDispatcher);
		}
	}

	public static void ResetDispatcher()
	{
		SetDispatcher(null);
	}
}
