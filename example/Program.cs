/*
 * Runs an autocomplete frame as a console program. It first builds the frame, taking its options
 * from the command-line flags and loading matches from the lines of the file named by the first
 * argument. It then composes the module's controllers onto the frame. Next it reads one action per
 * line from standard input and applies each to the frame or to a sub-frame. After each action it
 * prints the text, the list and the loading state. AsyncContext gives the loop one thread, so
 * continuations that are posted back to it run between actions.
 */
using Nito.AsyncEx;
using SolmeTix;

// The host: AsyncContext is the UI thread, this console is the view, and the words file is the data
// behind the loading function. Actions come from standard input, one a line.
AsyncContext.Run(async () =>
{
    var frame = new AutocompleteFrame<DefaultAutocompleteItemVM>
    {
        VirtualScrollingEnabled = args.Contains("--paging"),
        LoadOnFocus = args.Contains("--load-on-focus"),
        LoadOnBind = args.Contains("--load-on-bind"),
        GetEmptyMessageText = () => "no matches",
        ErrorHandler = ex => Console.WriteLine($"error: {ex.Message}"),
        LoadingFunction = async (term, skip, take, token) =>
        {
            // A null skip or take is printed as "-" and means no paging; the query below then
            // starts at 0 and takes every match.
            Console.WriteLine($"load: term '{term}', skip {skip?.ToString() ?? "-"}, take {take?.ToString() ?? "-"}");
            // The file is read again on every load, and the token cancels the read.
            var lines = await File.ReadAllLinesAsync(args[0], token);
            // Matches are case-insensitive substrings; skip 20 and take 20 yield matches 21 to 40.
            return lines.Where(line => line.Contains(term, StringComparison.OrdinalIgnoreCase))
                .Skip(skip ?? 0).Take(take ?? int.MaxValue).Select(line => new DefaultAutocompleteItemVM(line)).ToList();
        },
    };
    frame.PropertyChanged += (_, e) =>
    {
        if (e.PropertyName == "Value")
            Console.WriteLine($"value: {frame.Value?.Text.Text}");
    };

    // Bind only creates the controllers registered before it, so the module must register first.
    var batch = new CompositionBatch();
    new AutocompleteModule().RegisterServices(batch);
    batch.Bind(frame);

    // The view reaches the sub-frames that it draws by name.
    var items = (ListFrame<DefaultAutocompleteItemVM>)frame.GetSubFrameByName("Items");
    var clearField = (CommandFrame)frame.GetSubFrameByName("ClearField");
    var loadingIndicator = (IndicatorFrame)frame.GetSubFrameByName("LoadingIndicator");
    // Gives an empty list while the data source is null.
    List<DefaultAutocompleteItemVM> Shown() => items.DataSource?.Cast<DefaultAutocompleteItemVM>().ToList() ?? new();

    string action;
    // The loop ends when standard input ends and ReadLine returns null.
    while ((action = Console.ReadLine()) is not null)
    {
        // Splits into at most two parts, so "type a b" keeps "a b" as the argument.
        var words = action.Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "type": frame.Text = argument; break;
            case "focus": frame.Active = true; break;
            case "blur": frame.Active = false; break;
            // The argument is an index into the items shown now.
            case "click": items.ItemClick(Shown()[int.Parse(argument)]); break;
            case "clear": clearField.Execute(); break;
            case "scroll": items.AsVirtuallyScrollable().RequestNextPage(); break;
            // Gives delayed loads and timers time to complete before the next action.
            case "wait": await Task.Delay(int.Parse(argument)); break;
            // Continue skips the yield and the printout for an unknown action.
            default: Console.WriteLine($"unknown action: {action}"); continue;
        }
        // Lets continuations already posted to the context run before the state is printed.
        await Task.Yield();

        var shown = Shown();
        // A hidden list prints "hidden". An empty list whose empty-source frame is a visible
        // TextFrame prints its text, such as "(no matches)".
        var list = items.Hidden ? "hidden"
            : shown.Count == 0 && items.EmptySourceFrame is TextFrame { Hidden: false } empty ? $"({empty.Text})"
            : string.Join(", ", shown.Select(item => item.Text.Text));
        Console.WriteLine($"> {action}\n  text '{frame.Text}' | list: {list} | loading: {loadingIndicator.Exists}");
    }

    // Runs every unbinder that Bind collected for the frame.
    batch.Unbind(frame);
});
