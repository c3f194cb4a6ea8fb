/*
 * Holds a nested operation type whose constructor stores a starting state and records the managed
 * ID of the thread that created it.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

internal static class ThreadBoundWork
{
	internal sealed class ThreadBoundOperation : ThreadBoundBase<int>, IOperation, IValueSource<int>, ICompletable, IScheduled
	{
		private int _state;

		private int _current;

		private int _initialThreadId;

		private int _step;

		public int Position;

		[DebuggerHidden]
		public ThreadBoundOperation(int state)
		{
			_state = state;
			_initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}
	}
}
