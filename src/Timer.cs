namespace SolmeTix;

/// <summary>
/// Schedules actions on the UI thread: the SynchronizationContext current when an action is scheduled.
/// </summary>
public class Timer
{
    public static Timer Main { get; } = new();

    /// <summary>
    /// Runs the action once, after the delay, unless the returned timer is disposed before it runs.
    /// </summary>
    public ITimer ScheduleAction(Action action, int milliseconds)
    {
        var timer = new ScheduledAction();
        Task.Delay(milliseconds, timer.Cancellation.Token).ContinueWith(_ =>
        {
            if (!timer.Cancellation.IsCancellationRequested)
                action();
        }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        return timer;
    }

    private sealed class ScheduledAction : ITimer
    {
        public CancellationTokenSource Cancellation { get; } = new();

        public void Dispose() => Cancellation.Cancel();
    }
}
