// Stand-in for Xamarin.Forms' platform renderers: instead of drawing native views it writes the shown page
// as numbered text lines, and, as the renderers do, marks the shown pages platform-enabled and sends them
// Appearing/Disappearing, creates ListView cells and item templates, and passes taps and typing to the views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The phone's screen as text: the current page's title, then its elements numbered for the
    /// commands, then the open alert, action sheet or prompt.
    /// </summary>
    internal sealed class TextScreen
    {
        /// <summary>A row of a ListView, as its renderer knows it.</summary>
        internal sealed class ListRow
        {
            public ListView List;
            public int Group;
            public int Index;
            public Cell Cell;
        }

        /// <summary>An item of a CollectionView (or other ItemsView) with the view made from its template.</summary>
        internal sealed class ItemRow
        {
            public ItemsView Items;
            public object Item;
            public View View;
        }

        /// <summary>A numbered line whose text is completed from the labels inside it.</summary>
        private sealed class Container
        {
            public int Line;
            public string Prefix;
            public readonly List<string> Texts = new List<string>();
        }

        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        private List<Page> _shown = new List<Page>();
        private List<string> _lines;
        private List<object> _targets;

        /// <summary>What each number of the last render stands for (number N at index N-1).</summary>
        public IReadOnlyList<object> Targets { get; private set; } = new List<object>();

        /// <summary>The alerts, action sheets and prompts not yet answered, oldest first.</summary>
        public List<object> Dialogs { get; } = new List<object>();

        /// <summary>
        /// Renders the page the user sees: the top modal page, else the main page, down to its current child.
        /// Runs on the main loop.
        /// </summary>
        public string Render()
        {
            var app = Application.Current;
            var root = app?.MainPage == null
                ? null
                : app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            var chain = new List<Page>();
            for (var page = root; page != null; page = Child(page))
            {
                chain.Add(page);
            }
            Show(chain);

            _lines = new List<string>();
            _targets = new List<object>();
            var leaf = chain.LastOrDefault();
            if (leaf == null)
            {
                _lines.Add("=== (no page) ===");
            }
            else
            {
                var title = chain.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t));
                _lines.Add("=== " + (title == null ? "" : title + " ") + "(" + leaf.GetType().Name + ") ===");
                foreach (var item in chain.SelectMany(p => p.ToolbarItems))
                {
                    Add(item, "[toolbar: " + item.Text + "]" + (item.IsEnabled ? "" : " (disabled)"), "");
                }
                foreach (var child in ((IElementController)leaf).LogicalChildren)
                {
                    Walk(child, "", null);
                }
            }
            foreach (var dialog in Dialogs)
            {
                _lines.Add(Describe(dialog));
            }
            Targets = _targets;
            return string.Join(Environment.NewLine, _lines) + Environment.NewLine;
        }

        /// <summary>The page shown inside a container page, creating a Shell's content as its renderer does.</summary>
        private static Page Child(Page page)
        {
            switch (page)
            {
                case Shell shell:
                    var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
                    if (shell.CurrentPage == null && content != null)
                    {
                        ((IShellContentController)content).GetOrCreateContent();
                    }
                    return shell.CurrentPage;
                case FlyoutPage flyout:
                    return flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                case IPageContainer<Page> container:
                    return container.CurrentPage;
                default:
                    return null;
            }
        }

        /// <summary>Sends Disappearing to the pages no longer shown and Appearing to the newly shown ones.</summary>
        private void Show(List<Page> chain)
        {
            var old = _shown;
            _shown = chain;
            foreach (var page in chain)
            {
                page.IsPlatformEnabled = true;
            }
            foreach (var page in Enumerable.Reverse(old).Where(p => !chain.Contains(p)))
            {
                Send(page.SendDisappearing);
            }
            foreach (var page in chain.Where(p => !old.Contains(p)))
            {
                Send(page.SendAppearing);
            }
        }

        /// <summary>Runs the app's Appearing or Disappearing handlers; their faults are reported, as on the main loop.</summary>
        private static void Send(Action send)
        {
            try
            {
                send();
            }
            catch (Exception e)
            {
                PhonePlatform.Report(e);
            }
        }

        private void Walk(Element element, string indent, Container container)
        {
            // Only IsVisible hides an element here; one with Opacity 0 or no size is still listed,
            // though a device shows nothing for it.
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var view = element as View;
            var tappable = view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            switch (element)
            {
                case Label label:
                    var text = Flat(label.FormattedText != null
                        ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
                        : label.Text);
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return;
                    }
                    if (container != null && !tappable)
                    {
                        container.Texts.Add(text);
                    }
                    else
                    {
                        Add(label, tappable ? "{" + text + "}" : text, indent);
                    }
                    return;
                case Button button:
                    Add(button, "[" + button.Text + "]", indent);
                    return;
                case ImageButton imageButton:
                    Add(imageButton, "[image: " + Name(imageButton.Source) + "]", indent);
                    return;
                case Entry entry:
                    Add(entry, "Entry" + Input(entry.Text, entry.IsPassword) + Placeholder(entry.Placeholder), indent);
                    return;
                case Editor editor:
                    Add(editor, "Editor" + Input(editor.Text, false) + Placeholder(editor.Placeholder), indent);
                    return;
                case SearchBar searchBar:
                    Add(searchBar, "SearchBar" + Input(searchBar.Text, false) + Placeholder(searchBar.Placeholder), indent);
                    return;
                case Switch toggle:
                    Add(toggle, "Switch: " + (toggle.IsToggled ? "on" : "off"), indent);
                    return;
                case CheckBox checkBox:
                    Add(checkBox, (checkBox.IsChecked ? "[x]" : "[ ]") + " CheckBox", indent);
                    return;
                case RadioButton radio:
                    Add(radio, (radio.IsChecked ? "(o) " : "( ) ") + radio.Content, indent);
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count
                        ? picker.Items[picker.SelectedIndex]
                        : "(none)";
                    Add(picker, "Picker " + picker.Title + ": " + selected + " {" + string.Join(" | ", picker.Items) + "}", indent);
                    return;
                case ListView list:
                    WalkList(list, indent);
                    return;
                case ItemsView items:
                    WalkItems(items, indent);
                    return;
            }
            if (tappable)
            {
                var inner = Begin(element, "", indent);
                WalkChildren(element, indent + "  ", inner);
                End(inner);
                return;
            }
            WalkChildren(element, indent, container);
        }

        private void WalkChildren(Element element, string indent, Container container)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, indent, container);
            }
        }

        private void WalkList(ListView list, string indent)
        {
            // Only a Header or Footer that is itself a View is shown; unlike on a device,
            // HeaderTemplate and FooterTemplate are not applied.
            if (list.Header is View header)
            {
                Walk(header, indent, null);
            }
            var groups = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            var groupCount = list.IsGroupingEnabled ? groups.Count : 1;
            for (var g = 0; g < groupCount; g++)
            {
                var rows = list.IsGroupingEnabled ? groups.GetGroup(g) : groups;
                if (list.IsGroupingEnabled && rows.HeaderContent != null)
                {
                    var head = new Container { Line = _lines.Count };
                    _lines.Add(null);
                    WalkCell(rows.HeaderContent, indent, head);
                    _lines[head.Line] = indent + "# " + string.Join(" · ", head.Texts);
                }
                for (var i = 0; i < rows.Count; i++)
                {
                    var cell = rows[i];
                    var row = new ListRow { List = list, Group = list.IsGroupingEnabled ? g : -1, Index = i, Cell = cell };
                    var prefix = Equals(list.SelectedItem, cell.BindingContext) && cell.BindingContext != null ? "* " : "- ";
                    var inner = Begin(row, prefix, indent);
                    WalkCell(cell, indent + "  ", inner);
                    End(inner);
                }
            }
            if (list.Footer is View footer)
            {
                Walk(footer, indent, null);
            }
        }

        /// <summary>Walks a row's view; taps on the row's own view go to the row's number.</summary>
        private void WalkRow(View view, string indent, Container row)
        {
            if (view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                WalkChildren(view, indent, row);
            }
            else
            {
                Walk(view, indent, row);
            }
        }

        private void WalkCell(Cell cell, string indent, Container container)
        {
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View != null:
                    WalkRow(viewCell.View, indent, container);
                    break;
                case TextCell textCell:
                    container.Texts.AddRange(new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)).Select(Flat));
                    break;
                case SwitchCell switchCell:
                    container.Texts.Add(switchCell.Text + ": " + (switchCell.On ? "on" : "off"));
                    break;
                case EntryCell entryCell:
                    container.Texts.Add(entryCell.Label + Input(entryCell.Text, false));
                    break;
            }
        }

        private void WalkItems(ItemsView items, string indent)
        {
            // Unlike on a device, a CollectionView's Header, Footer and grouping are ignored:
            // every entry of ItemsSource is one row, and an EmptyViewTemplate is not applied.
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                if (items.EmptyView is View emptyView)
                {
                    Walk(emptyView, indent, null);
                }
                else if (items.EmptyView != null)
                {
                    _lines.Add(indent + "    " + items.EmptyView);
                }
                return;
            }
            // Every item gets its own view, kept for as long as the list lives; the platform's
            // CollectionView makes views only for items on screen and recycles them.
            var views = _itemViews.GetValue(items, _ => new Dictionary<object, View>());
            var selectable = items as SelectableItemsView;
            foreach (var item in source)
            {
                if (!views.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector
                        ? selector.SelectTemplate(item, items)
                        : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    items.AddLogicalChild(view);
                    views[item] = view;
                }
                var isSelected = selectable != null
                    && (Equals(selectable.SelectedItem, item) || (selectable.SelectedItems?.Contains(item) ?? false));
                var inner = Begin(new ItemRow { Items = items, Item = item, View = view }, isSelected ? "* " : "- ", indent);
                WalkRow(view, indent + "  ", inner);
                End(inner);
            }
        }

        private void Add(object target, string text, string indent)
        {
            _targets.Add(target);
            _lines.Add(string.Format("{0}{1,3}. {2}", indent, _targets.Count, text)
                + (target is VisualElement visual && !visual.IsEnabled ? " (disabled)" : ""));
        }

        private Container Begin(object target, string prefix, string indent)
        {
            Add(target, "", indent);
            return new Container { Line = _lines.Count - 1, Prefix = prefix };
        }

        private void End(Container container)
        {
            var text = container.Texts.Count > 0 ? string.Join(" · ", container.Texts) : "(tap)";
            _lines[container.Line] = _lines[container.Line].Replace(". ", ". " + container.Prefix + text);
        }

        private static string Flat(string text)
        {
            return text?.Replace("\r", "").Replace("\n", " ").Trim();
        }

        private static string Input(string text, bool password)
        {
            return " \"" + (password ? new string('*', text?.Length ?? 0) : text) + "\"";
        }

        private static string Placeholder(string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? "" : " (" + placeholder + ")";
        }

        private static string Name(ImageSource source)
        {
            return source is FileImageSource file ? file.File : source?.GetType().Name ?? "none";
        }

        private static string Describe(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    return "--- alert: " + alert.Title + " ---" + Environment.NewLine
                        + (string.IsNullOrEmpty(alert.Message) ? "" : alert.Message + Environment.NewLine)
                        + "answer: " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null));
                case ActionSheetArguments sheet:
                    return "--- action sheet: " + sheet.Title + " ---" + Environment.NewLine
                        + "answer: " + string.Join(" | ", PhonePlatform.Choices(sheet).Where(b => b != null));
                case PromptArguments prompt:
                    return "--- prompt: " + prompt.Title + " ---" + Environment.NewLine
                        + (string.IsNullOrEmpty(prompt.Message) ? "" : prompt.Message + Environment.NewLine)
                        + "answer: TEXT (" + prompt.Accept + ") | " + prompt.Cancel;
                default:
                    return dialog.ToString();
            }
        }
    }
}
