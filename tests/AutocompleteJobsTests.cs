/*
 * Tests each job of the autocomplete control through a Host. The Host pairs a frame and a
 * composition batch with a fake loading function that records every call and waits Delay
 * milliseconds under the call's token. It then throws Failure, returns null for the term "null",
 * or filters Words. Every test runs inside AsyncContext.Run, so continuations return to one
 * thread. WaitFor polls every 10 ms and fails after 10 s. Each test sets its options and then
 * binds, so options set before Bind apply at binding.
 */
using Nito.AsyncEx;
using Xunit;

namespace SolmeTix.Tests;

/// <summary>
/// One test a job of the control, each on one UI thread, with the module composed and the frame bound
/// as a host does.
/// </summary>
public class AutocompleteJobsTests
{
    /// <summary>
    /// Holds 48 words: "ap" matches apple and apricot, and "item" matches item0 to item44.
    /// </summary>
    private static readonly string[] Words =
        new[] { "apple", "apricot", "banana" }.Concat(Enumerable.Range(0, 45).Select(i => $"item{i}")).ToArray();

    private sealed class Host
    {
        public readonly AutocompleteFrame<DefaultAutocompleteItemVM> Frame = new();
        public readonly CompositionBatch Batch = new();
        public readonly List<(string Term, int? Skip, int? Take, CancellationToken Token)> Calls = new();
        /// <summary>
        /// Tests raise this so that a load is still running when the next change arrives.
        /// </summary>
        public int Delay = 10;
        public Exception Failure;

        public Host()
        {
            Frame.LoadingFunction = async (term, skip, take, token) =>
            {
                Calls.Add((term, skip, take, token));
                await Task.Delay(Delay, token);
                // Checked after the delay, so a cancelled load throws from Task.Delay before
                // reaching this.
                if (Failure is not null)
                    throw Failure;
                // Lets a test see how a null result is handled.
                if (term == "null")
                    return null;
                return Words.Where(w => w.Contains(term)).Skip(skip ?? 0).Take(take ?? int.MaxValue)
                    .Select(w => new DefaultAutocompleteItemVM(w)).ToList();
            };
            new AutocompleteModule().RegisterServices(Batch);
        }

        public List<string> Shown =>
            Frame.Items.DataSource?.Cast<DefaultAutocompleteItemVM>().Select(i => i.Text.Text).ToList() ?? new List<string>();
        public VirtuallyScrollableFrame Paging => Frame.Items.AsVirtuallyScrollable();
    }

    /// <summary>
    /// Each run gets a fresh Host, so no calls or state carry over.
    /// </summary>
    private static void Run(Func<Host, Task> test) => AsyncContext.Run(() => test(new Host()));

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var waited = 0; !condition(); waited += 10)
        {
            Assert.True(waited < 10000, "condition not met in time");
            await Task.Delay(10);
        }
    }

    [Fact]
    public void Compose_BindsBothControllersAndUnbindStopsThem() => Run(async h =>
    {
        h.Frame.GetEmptyMessageText = () => "none";
        h.Batch.Bind(h.Frame);
        Assert.Equal("none", h.Frame.EmptyMessage.Text);
        h.Frame.Text = "ap";
        h.Frame.Text = "apr";

        h.Batch.Unbind(h.Frame);
        h.Frame.GetEmptyMessageText = () => "other";
        h.Frame.Text = "ban";
        await Task.Delay(400);
        Assert.Equal(new[] { "ap" }, h.Calls.Select(c => c.Term));
        Assert.Equal("none", h.Frame.EmptyMessage.Text);
    });

    [Fact]
    public void SuggestAsYouType_LoadsAtOnceThenAfterTheLastChange() => Run(async h =>
    {
        h.Batch.Bind(h.Frame);
        h.Delay = 600;
        h.Frame.Text = "a";
        // With no load running, the first change calls at once; without paging, skip and take are
        // null.
        Assert.Equal(("a", (int?)null, (int?)null), (h.Calls[0].Term, h.Calls[0].Skip, h.Calls[0].Take));

        h.Delay = 10;
        h.Frame.Text = "ap";
        h.Frame.Text = "apr";
        // While the 600 ms load for "a" runs, the further changes start no call.
        Assert.Single(h.Calls);
        await WaitFor(() => h.Shown.Count > 0);
        await Task.Delay(700);
        // Once the changes stop, one load runs for the last term only, and the token of the "a"
        // load is cancelled.
        Assert.Equal(new[] { "a", "apr" }, h.Calls.Select(c => c.Term));
        Assert.True(h.Calls[0].Token.IsCancellationRequested);
        Assert.False(h.Frame.Items.Hidden);
        Assert.Equal(new[] { "apricot" }, h.Shown);
        // A null result ends with an empty list.
        h.Frame.Text = "null";
        await WaitFor(() => h.Shown.Count == 0);
    });

    [Fact]
    public void EmptyText_HidesTheListAndCancelsPendingAndRunningLoads() => Run(async h =>
    {
        h.Batch.Bind(h.Frame);
        h.Delay = 600;
        h.Frame.Text = "ap";
        h.Frame.Text = "apr";
        // Whitespace-only text counts as empty. It hides the list and the message, cancels the
        // running "ap" load, and the pending "apr" load never starts.
        h.Frame.Text = " ";

        Assert.True(h.Calls[0].Token.IsCancellationRequested);
        Assert.True(h.Frame.Items.Hidden);
        Assert.True(h.Frame.EmptyMessage.Hidden);
        Assert.Empty(h.Shown);
        await Task.Delay(400);
        Assert.Single(h.Calls);
    });

    [Fact]
    public void Select_ItemClickSetsValueOnce() => Run(async h =>
    {
        h.Batch.Bind(h.Frame);
        var changes = new List<string>();
        h.Frame.PropertyChanged += (_, e) => changes.Add(e.PropertyName);
        var item = new DefaultAutocompleteItemVM("apple");

        h.Frame.Items.ItemClick(item);
        h.Frame.Items.ItemClick(item);
        Assert.Same(item, h.Frame.Value);
        // A second click on the same item raises no second "Value" notification.
        Assert.Equal(new[] { "Value" }, changes);
        await Task.CompletedTask;
    });

    [Fact]
    public void ClearButton_EmptiesTextAndKeepsValue() => Run(async h =>
    {
        h.Batch.Bind(h.Frame);
        h.Frame.Text = "ap";
        await WaitFor(() => h.Shown.Count == 2);
        var item = h.Frame.Items.DataSource.Cast<DefaultAutocompleteItemVM>().First();
        h.Frame.Items.ItemClick(item);

        // Clearing the text hides and empties the list, but the selected Value stays.
        h.Frame.ClearField.Execute();
        Assert.Equal(string.Empty, h.Frame.Text);
        Assert.True(h.Frame.Items.Hidden);
        Assert.Empty(h.Shown);
        Assert.Same(item, h.Frame.Value);
    });

    [Fact]
    public void Paging_LoadsNextPagesUntilAnEmptyOne() => Run(async h =>
    {
        h.Frame.VirtualScrollingEnabled = true;
        h.Batch.Bind(h.Frame);
        var loaded = 0;
        h.Paging.NextPageLoaded += _ => loaded++;
        h.Frame.Text = "item";
        // Paging stays disabled until the first page has arrived.
        Assert.False(h.Paging.Enabled);

        // Each pair gives the items shown and the calls made. Each step sends two requests but
        // adds only one call. Pages of 20 cover items 0 to 19, 20 to 39 and 40 to 44, and then an
        // empty page at skip 45 turns paging off.
        foreach (var (shown, calls) in new[] { (20, 1), (40, 2), (45, 3), (45, 4) })
        {
            if (calls > 1)
            {
                h.Paging.RequestNextPage();
                h.Paging.RequestNextPage();
            }
            Assert.Equal(calls, h.Calls.Count);
            await WaitFor(() => loaded == calls);
            Assert.Equal(shown, h.Shown.Count);
            Assert.Equal(calls < 4, h.Paging.Enabled);
        }
        Assert.Equal(new int?[] { 0, 20, 40, 45 }, h.Calls.Select(c => c.Skip));
        Assert.All(h.Calls, c => Assert.Equal(20, c.Take));
        Assert.Equal("item44", h.Shown.Last());

        // The option switches paging directly, with no load in between.
        h.Frame.VirtualScrollingEnabled = false;
        Assert.False(h.Paging.Enabled);
        h.Frame.VirtualScrollingEnabled = true;
        Assert.True(h.Paging.Enabled);
    });

    [Fact]
    public void LoadingIndicator_ShowsForSlowFirstPagesOnly() => Run(async h =>
    {
        h.Frame.VirtualScrollingEnabled = true;
        h.Batch.Bind(h.Frame);
        h.Delay = 600;
        h.Frame.Text = "ap";
        await WaitFor(() => h.Frame.LoadingIndicator.Exists);
        h.Frame.Text = "";
        Assert.False(h.Frame.LoadingIndicator.Exists);

        h.Delay = 400;
        h.Frame.Text = "item";
        await WaitFor(() => h.Frame.LoadingIndicator.Exists);
        await WaitFor(() => !h.Frame.LoadingIndicator.Exists && h.Shown.Count == 20);

        var shown = false;
        h.Paging.RequestNextPage();
        // The |= records whether the indicator ever appeared while page two was loading.
        await WaitFor(() => (shown |= h.Frame.LoadingIndicator.Exists) || h.Shown.Count == 40);
        Assert.False(shown);
    });

    [Fact]
    public void EmptyMessage_FollowsItsTextFunctionAndStandsForAnEmptyList() => Run(async h =>
    {
        h.Frame.GetEmptyMessageText = () => "no matches";
        h.Batch.Bind(h.Frame);
        // Binding attaches EmptyMessage as the list's empty-source frame. Replacing the text
        // function updates its text at once.
        Assert.Same(h.Frame.EmptyMessage, h.Frame.Items.EmptySourceFrame);
        Assert.Equal("no matches", h.Frame.EmptyMessage.Text);
        h.Frame.GetEmptyMessageText = () => "nothing";
        Assert.Equal("nothing", h.Frame.EmptyMessage.Text);

        h.Frame.Text = "zz";
        // "zz" matches nothing, so the list is empty and the message is visible.
        await WaitFor(() => h.Calls.Count == 1 && h.Frame.Items.DataSource.Count == 0);
        Assert.False(h.Frame.EmptyMessage.Hidden);
    });

    [Fact]
    public void Errors_ReachTheHandlerAsThrownAndStopPaging() => Run(async h =>
    {
        Exception handled = null;
        h.Frame.ErrorHandler = ex => handled = ex;
        h.Frame.VirtualScrollingEnabled = true;
        h.Batch.Bind(h.Frame);
        h.Frame.Text = "item";
        await WaitFor(() => h.Paging.Enabled);

        h.Failure = new InvalidOperationException("down");
        h.Delay = 400;
        h.Frame.Text = "ite";
        await WaitFor(() => h.Frame.LoadingIndicator.Exists);
        await WaitFor(() => handled is not null);
        // The handler receives the thrown instance itself. The failure clears the indicator and
        // stops paging, and the earlier 20 items stay shown.
        Assert.Same(h.Failure, handled);
        Assert.False(h.Frame.LoadingIndicator.Exists);
        Assert.False(h.Paging.Enabled);
        Assert.Equal(20, h.Shown.Count);
    });

    [Fact]
    public void LoadOnFocus_LoadsOnGainingFocusWithEmptyText() => Run(async h =>
    {
        h.Batch.Bind(h.Frame);
        h.Frame.Active = true;
        // With LoadOnFocus off, gaining focus loads nothing.
        Assert.Empty(h.Calls);

        // Switching the option on while focused loads the empty term at once and shows the list.
        // Each later gain of focus loads again.
        h.Frame.LoadOnFocus = true;
        Assert.Equal("", h.Calls.Single().Term);
        Assert.False(h.Frame.Items.Hidden);
        await WaitFor(() => h.Shown.Count == Words.Length);

        h.Frame.Active = false;
        h.Frame.Active = true;
        await WaitFor(() => h.Calls.Count == 2);
    });

    [Fact]
    public void LoadOnBind_LoadsRightAfterBindingAndWhenSwitchedOn()
    {
        // The first run sets the option before Bind, so the load happens at binding; the second
        // sets it after Bind, so the load happens on switching.
        Run(async h =>
        {
            h.Frame.LoadOnBind = true;
            h.Batch.Bind(h.Frame);
            Assert.Equal("", h.Calls.Single().Term);
            Assert.False(h.Frame.Items.Hidden);
            await WaitFor(() => h.Shown.Count == Words.Length);
        });
        Run(async h =>
        {
            h.Batch.Bind(h.Frame);
            h.Frame.LoadOnBind = true;
            Assert.False(h.Frame.Items.Hidden);
            await WaitFor(() => h.Shown.Count == Words.Length);
        });
    }

    [Fact]
    public void GetSubFrameByName_ReturnsTheNamedSubFrame() => Run(async h =>
    {
        h.Batch.Bind(h.Frame);
        Assert.Same(h.Frame.Items, h.Frame.GetSubFrameByName("Items"));
        Assert.Same(h.Frame.ClearField, h.Frame.GetSubFrameByName("ClearField"));
        Assert.Same(h.Frame.LoadingIndicator, h.Frame.GetSubFrameByName("LoadingIndicator"));
        Assert.Same(h.Frame.EmptyMessage, h.Frame.GetSubFrameByName("EmptyMessage"));
        // A name with no matching property returns null.
        Assert.Null(h.Frame.GetSubFrameByName("Nothing"));
        await Task.CompletedTask;
    });
}
