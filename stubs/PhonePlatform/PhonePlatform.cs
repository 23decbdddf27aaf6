// Stand-in for the phone itself and the Android head's part in Xamarin.Forms: Forms.Init, the activity's
// main loop, the touch screen (typed commands), the hardware back button, the alert dialogs and the camera.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Runs a Xamarin.Forms application on a text phone: call <see cref="Init"/> before the app is built,
    /// then <see cref="Run"/> (typed or piped commands) or <see cref="Execute"/> (one command, from a test).
    /// Commands: show, tap N, type N TEXT, enter N, toggle N, pick N OPTION, back, answer TEXT,
    /// scan TEXT, wait SECONDS, quit.
    /// </summary>
    public static class PhonePlatform
    {
        /// <summary>How long the main loop must stay without app work before the next command runs.</summary>
        private static readonly TimeSpan SettleTime = TimeSpan.FromMilliseconds(300);
        private const int PollMs = 50;

        private static readonly object DialogSubscriber = new object();
        private static readonly object OutputLock = new object();
        private static MainLoop _loop;
        private static TextScreen _textScreen;
        private static TextWriter _output = Console.Out;
        private static DateTime _waitUntil;
        private static volatile bool _quit;

        /// <summary>The screen as last rendered.</summary>
        public static string Screen { get; private set; } = "";

        /// <summary>Raised on the main loop by <c>scan TEXT</c>: the camera read the barcode TEXT.</summary>
        public static event Action<string> BarcodeScanned;

        /// <summary>
        /// Sets up Xamarin.Forms on this thread, which becomes the phone's main thread:
        /// platform services, device info, system resources, and the alert messages.
        /// </summary>
        public static void Init()
        {
            _loop = new MainLoop { OnError = Report };
            _textScreen = new TextScreen();
            SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext(_loop));
            Device.SetFlags(Array.Empty<string>());
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new PlatformServices(_loop);
            Device.Info = new PhoneDeviceInfo();
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();

            MessagingCenter.Unsubscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(DialogSubscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName, (_, args) => OpenDialog(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName, (_, args) => OpenDialog(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(DialogSubscriber, Page.PromptSignalName, (_, args) => OpenDialog(args));
        }

        /// <summary>
        /// Runs the main loop on this thread with the commands read from input, printing the screen to
        /// output after each change, until <c>quit</c>, the app quits, or input ends (then pending work is
        /// drained first).
        /// </summary>
        public static void Run(Application app, TextReader input, TextWriter output)
        {
            Application.Current = app;
            _output = output;
            TakeMainThread();
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "phone input" };
            reader.Start();
            Pump(() =>
            {
                if (!IsQuiet())
                {
                    return false;
                }
                if (lines.TryTake(out var line))
                {
                    RunCommand(line);
                    return false;
                }
                return lines.IsCompleted;
            });
        }

        /// <summary>
        /// Lets pending work settle, runs one command on this thread as the main loop, lets its work settle
        /// and returns the screen.
        /// </summary>
        public static string Execute(string command)
        {
            TakeMainThread();
            Pump(IsQuiet);
            RunCommand(command);
            Pump(IsQuiet);
            return Screen;
        }

        /// <summary>Prints a line on the phone's output (for the host's stand-ins: camera, maps).</summary>
        public static void Print(string line)
        {
            lock (OutputLock)
            {
                _output.WriteLine(line);
                _output.Flush();
            }
        }

        /// <summary>Ends the main loop (the <c>quit</c> command, or Application.Quit).</summary>
        internal static void Quit()
        {
            _quit = true;
        }

        /// <summary>Makes the calling thread the phone's main thread.</summary>
        private static void TakeMainThread()
        {
            _quit = false;
            _loop.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext(_loop));
        }

        private static bool IsQuiet()
        {
            var now = DateTime.UtcNow;
            return now >= _waitUntil && now - _loop.LastActivity >= SettleTime;
        }

        /// <summary>Runs posted work and re-renders the screen when idle, until done() or quit.</summary>
        private static void Pump(Func<bool> done)
        {
            var dirty = true;
            var lastRender = DateTime.MinValue;
            while (!_quit)
            {
                if (_loop.RunOne(0))
                {
                    dirty = true;
                    continue;
                }
                var sinceRender = DateTime.UtcNow - lastRender;
                if ((dirty && sinceRender.TotalMilliseconds >= PollMs) || sinceRender.TotalMilliseconds >= 5 * PollMs)
                {
                    Refresh(false);
                    dirty = false;
                    lastRender = DateTime.UtcNow;
                }
                if (!dirty && done())
                {
                    return;
                }
                dirty |= _loop.RunOne(PollMs);
            }
        }

        /// <summary>Renders the screen and prints it when it changed (or always, for <c>show</c>).</summary>
        private static void Refresh(bool always)
        {
            string text;
            try
            {
                text = _textScreen.Render();
            }
            catch (Exception e)
            {
                // Printed once, like a screen, not again on each re-render.
                text = "! the screen failed to render: " + e + Environment.NewLine;
            }
            if (always || text != Screen)
            {
                Screen = text;
                Print(text.TrimEnd());
            }
        }

        private static void RunCommand(string line)
        {
            var text = line.Trim();
            if (text.Length == 0)
            {
                return;
            }
            Print("> " + text);
            var verb = Split(text, out var rest).ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "show":
                        Refresh(true);
                        break;
                    case "tap":
                        Tap(Target(rest, out _));
                        break;
                    case "type":
                        Type(Target(rest, out var typed), typed);
                        break;
                    case "enter":
                        Enter(Target(rest, out _));
                        break;
                    case "toggle":
                        Toggle(Target(rest, out _));
                        break;
                    case "pick":
                        Pick(Target(rest, out var option), option);
                        break;
                    case "back":
                        Back();
                        break;
                    case "answer":
                        Answer(rest);
                        break;
                    case "scan":
                        if (BarcodeScanned == null)
                        {
                            Print("! the camera is not open");
                        }
                        BarcodeScanned?.Invoke(rest);
                        break;
                    case "wait":
                        _waitUntil = DateTime.UtcNow + TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "quit":
                        Quit();
                        break;
                    default:
                        Print("! commands: show, tap N, type N TEXT, enter N, toggle N, pick N OPTION, back, answer TEXT, scan TEXT, wait SECONDS, quit");
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Print("! " + e.Message);
            }
            catch (Exception e)
            {
                Report(e);
            }
            _loop.Touch();
        }

        private static string Split(string text, out string rest)
        {
            var space = text.IndexOf(' ');
            rest = space < 0 ? "" : text.Substring(space + 1).Trim();
            return space < 0 ? text : text.Substring(0, space);
        }

        /// <summary>The element numbered N on the last printed screen; the rest of the text follows N.</summary>
        private static object Target(string text, out string rest)
        {
            var number = Split(text, out rest);
            if (!int.TryParse(number, out var n) || n < 1 || n > _textScreen.Targets.Count)
            {
                throw new ArgumentException("no element " + number + " on the screen");
            }
            var target = _textScreen.Targets[n - 1];
            if (target is VisualElement visual && !visual.IsEnabled || target is MenuItem item && !item.IsEnabled)
            {
                throw new ArgumentException(n + " is disabled");
            }
            return target;
        }

        private static void Tap(object target)
        {
            switch (target)
            {
                case Button button:
                    button.SendClicked();
                    return;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    return;
                case TextScreen.ListRow row:
                    if (!SendTapped((row.Cell as ViewCell)?.View))
                    {
                        if (row.Group < 0)
                        {
                            row.List.NotifyRowTapped(row.Index, row.Cell);
                        }
                        else
                        {
                            row.List.NotifyRowTapped(row.Group, row.Index, row.Cell);
                        }
                    }
                    return;
                case TextScreen.ItemRow row:
                    if (!SendTapped(row.View) && row.Items is SelectableItemsView selectable)
                    {
                        if (selectable.SelectionMode == SelectionMode.Single)
                        {
                            selectable.SelectedItem = row.Item;
                        }
                        else if (selectable.SelectionMode == SelectionMode.Multiple && !selectable.SelectedItems.Remove(row.Item))
                        {
                            selectable.SelectedItems.Add(row.Item);
                        }
                    }
                    return;
                default:
                    if (!SendTapped(target as View))
                    {
                        throw new ArgumentException("nothing to tap there");
                    }
                    return;
            }
        }

        private static bool SendTapped(View view)
        {
            var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            taps?.ForEach(t => t.SendTapped(view));
            return taps?.Count > 0;
        }

        private static void Type(object target, string text)
        {
            if (!(target is InputView input))
            {
                throw new ArgumentException("nothing to type into there");
            }
            input.Text = text;
        }

        private static void Enter(object target)
        {
            switch (target)
            {
                case Entry entry:
                    entry.SendCompleted();
                    return;
                case Editor editor:
                    editor.SendCompleted();
                    return;
                case SearchBar searchBar:
                    searchBar.OnSearchButtonPressed();
                    return;
                default:
                    throw new ArgumentException("no text field there");
            }
        }

        private static void Toggle(object target)
        {
            switch (target)
            {
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return;
                default:
                    throw new ArgumentException("no switch there");
            }
        }

        private static void Pick(object target, string option)
        {
            if (!(target is Picker picker))
            {
                throw new ArgumentException("no picker there");
            }
            var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => Same(i, option)));
            if (index < 0)
            {
                throw new ArgumentException("no option " + option + " in the picker");
            }
            picker.SelectedIndex = index;
        }

        /// <summary>The hardware back button: the top modal page, else the main page, may handle it; else it pops.</summary>
        private static void Back()
        {
            var main = Application.Current?.MainPage;
            var modal = main?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    Observe(main.Navigation.PopModalAsync(false));
                }
            }
            else if (main != null && !main.SendBackButtonPressed())
            {
                Print("(back on the first page: the phone leaves the app)");
            }
        }

        private static void OpenDialog(object dialog)
        {
            _loop.Post(() => _textScreen.Dialogs.Add(dialog));
        }

        /// <summary>Answers the alert, action sheet or prompt on top with one of its buttons (or a prompt's text).</summary>
        private static void Answer(string text)
        {
            var dialog = _textScreen.Dialogs.LastOrDefault();
            switch (dialog)
            {
                case null:
                    throw new ArgumentException("no alert to answer");
                case AlertArguments alert when Same(alert.Accept, text) || Same(alert.Cancel, text):
                    alert.SetResult(Same(alert.Accept, text));
                    break;
                case ActionSheetArguments sheet when Choices(sheet).Any(b => Same(b, text)):
                    sheet.SetResult(Choices(sheet).First(b => Same(b, text)));
                    break;
                case PromptArguments prompt:
                    prompt.SetResult(Same(prompt.Cancel, text) ? null : text);
                    break;
                default:
                    throw new ArgumentException("answer with one of the alert's buttons");
            }
            _textScreen.Dialogs.Remove(dialog);
        }

        internal static IEnumerable<string> Choices(ActionSheetArguments sheet)
        {
            return (sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Destruction).Append(sheet.Cancel);
        }

        private static bool Same(string shown, string typed)
        {
            return shown != null && string.Equals(shown.Trim(), typed.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static async void Observe(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>Prints a fault of the app's work, as the phone's log would show it.</summary>
        internal static void Report(Exception e)
        {
            Print("! " + string.Join(Environment.NewLine + "  ", e.ToString().Split('\n').Take(8).Select(l => l.TrimEnd())));
        }
    }
}
