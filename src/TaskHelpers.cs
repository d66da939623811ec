namespace SolmeTix;

/// <summary>
/// Continuations that run on the UI thread: the SynchronizationContext current when they are added.
/// None runs for a cancelled task. Each returns the task, so they chain.
/// </summary>
public static class TaskHelpers
{
    /// <summary>
    /// Runs the action once the task has completed or faulted.
    /// </summary>
    public static Task<T> OnContinueOnUI<T>(this Task<T> task, Action action) =>
        task.OnUI(t => !t.IsCanceled, _ => action());

    /// <summary>
    /// Runs the action with the exception that the task threw, unwrapped.
    /// </summary>
    public static Task<T> OnFaultOnUI<T>(this Task<T> task, Action<Exception> action) =>
        task.OnUI(t => t.IsFaulted, t => action(t.Exception.InnerException));

    public static Task<T> OnCompletedOnUI<T>(this Task<T> task, Action<T> action) =>
        task.OnUI(t => t.Status == TaskStatus.RanToCompletion, t => action(t.Result));

    private static Task<T> OnUI<T>(this Task<T> task, Func<Task<T>, bool> when, Action<Task<T>> action)
    {
        task.ContinueWith(t =>
        {
            if (when(t))
                action(t);
        }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        return task;
    }
}
