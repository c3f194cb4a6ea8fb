/*
 * These tests cover DispatcherHelper's static dispatcher, which each test resets first because
 * tests share it. Before InitializeDispatcher, every helper throws InvalidOperationException.
 * After it, an action posted from a pool thread runs on the initializing thread, and
 * PostWithPriority keeps the priority it was given. The tests push a DispatcherFrame to run queued
 * work, ending it from inside the action by setting Continue to false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Xunit;

public class DispatcherHelperTests
{
    [Fact]
    public void HelpersThrowBeforeInitializeDispatcher()
    {
        // Clears state a previous test may have left, so the helpers start uninitialized.
        DispatcherHelper.ResetDispatcher();

        Assert.Throws<InvalidOperationException>(() => DispatcherHelper.RunOnDispatcher(() => { }));
        Assert.Throws<InvalidOperationException>(() => DispatcherHelper.BeginSend(() => { }));
        Assert.Throws<InvalidOperationException>(() => DispatcherHelper.PostWithPriority(() => { }, DispatcherPriority.Normal));
    }

    [Fact]
    public void RunOnDispatcherFromAnotherThreadRunsOnTheDispatcherThread()
    {
        DispatcherHelper.ResetDispatcher();
        DispatcherHelper.InitializeDispatcher();
        var frame = new DispatcherFrame();
        int ranOn = 0;

        Task posting = Task.Run(() => DispatcherHelper.RunOnDispatcher(() =>
        {
            ranOn = Thread.CurrentThread.ManagedThreadId;
            frame.Continue = false;
        }));
        ((IAsyncResult)posting).AsyncWaitHandle.WaitOne();
        // Nothing pumps the dispatcher until PushFrame, so this wait only returns if
        // RunOnDispatcher queues the action without waiting for it to run.
        posting.Wait();
        Dispatcher.PushFrame(frame);

        // The action must run on the test thread, the one that initialized the dispatcher and
        // pushed the frame, not on the pool thread.
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
    }

    [Fact]
    public void PostWithPriorityRunsWithItsPriority()
    {
        DispatcherHelper.ResetDispatcher();
        DispatcherHelper.InitializeDispatcher();
        var frame = new DispatcherFrame();

        // The action ends the frame, so when PushFrame returns the operation has run and must
        // report Completed.
        DispatcherOperation operation = DispatcherHelper.PostWithPriority(() => frame.Continue = false, DispatcherPriority.Background);
        Dispatcher.PushFrame(frame);

        Assert.Equal(DispatcherPriority.Background, operation.Priority);
        Assert.Equal(DispatcherOperationStatus.Completed, operation.Status);
    }
}
