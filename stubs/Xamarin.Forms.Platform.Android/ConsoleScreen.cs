// Stand-in for Xamarin.Forms' Android renderers written for this project: the phone's screen as text on the console, driven by commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Prints the current page (the open alert on top if any): its title, then each visible element in tree order, the
    /// ones a user can act on numbered. Commands: show, tap N, type N text, toggle N, pick N i, date N yyyy-mm-dd,
    /// time N hh:mm, menu, back, wait ms, bluetooth on|off, badge id, quit. Every command runs on the app's main thread.
    /// </summary>
    public sealed class ConsoleScreen
    {
        const int IdleMaxMs = 5000;
        const string Help = "commands: show | tap N | type N text | toggle N | pick N i | date N yyyy-mm-dd | time N hh:mm | menu | back | wait ms | bluetooth on|off | badge id | quit";

        readonly TextWriter _output;
        readonly Action<bool> _bluetooth;
        readonly Action<uint> _badge;
        readonly Func<bool> _deviceBusy;

        /// <summary>bluetooth switches the phone's Bluetooth; badge holds a badge to the central's reader; deviceBusy tells
        /// that the central is answering, so the screen waits for it (the devices around the phone).</summary>
        public ConsoleScreen(TextWriter output, Action<bool> bluetooth, Action<uint> badge, Func<bool> deviceBusy)
        {
            _output = output ?? throw new ArgumentNullException(nameof(output));
            _bluetooth = bluetooth;
            _badge = badge;
            _deviceBusy = deviceBusy;
        }

        sealed class Item
        {
            public object Target;   // the element, a ListView row, a tab page or an alert
            public object Extra;    // the row's ListView, the tabbed page, the alert's answer
            public bool Enabled;
        }

        /// <summary>The screen as it is now.</summary>
        public string Render() => UiLoop.Invoke(() => Build(out _));

        /// <summary>Runs one command on the main thread, waits for the app to be idle, prints and returns what it shows.</summary>
        public string Execute(string commandLine)
        {
            var sb = new StringBuilder();
            sb.AppendLine("> " + commandLine.Trim());
            string note;
            try { note = Run(commandLine.Trim()); }
            catch (Exception e) { note = "app error: " + e.GetType().Name + ": " + e.Message; }
            UiLoop.WaitIdle(IdleMaxMs, _deviceBusy);
            if (!string.IsNullOrEmpty(note)) sb.AppendLine("(" + note + ")");
            sb.Append(Render());
            var text = sb.ToString();
            _output.Write(text);
            _output.Flush();
            return text;
        }

        /// <summary>Reads commands until quit or the end of the input, printing the screen after each.</summary>
        public void Run(TextReader input)
        {
            UiLoop.WaitIdle(IdleMaxMs, _deviceBusy);
            _output.Write(Render());
            _output.Flush();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                Execute(line);
            }
        }

        string Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            string arg = parts.Length > 2 ? parts[2] : "";
            switch (cmd)
            {
                case "show": return null;
                case "wait":
                    if (parts.Length < 2 || !int.TryParse(parts[1], out int ms) || ms < 0) return "usage: wait ms";
                    UiLoop.RunFor(ms);
                    return null;
                case "bluetooth":
                    if (parts.Length < 2 || parts[1] != "on" && parts[1] != "off") return "usage: bluetooth on|off";
                    bool on = parts[1] == "on";
                    UiLoop.Invoke(() => _bluetooth(on));
                    return "Bluetooth " + parts[1];
                case "badge":   // stand-in only: a badge held to the simulated central's reader
                    if (parts.Length < 2 || !uint.TryParse(parts[1], out uint id)) return "usage: badge id";
                    _badge(id);
                    return "badge " + id + " presented to the central's reader";
                case "menu": return UiLoop.Invoke(Menu);
                case "back": return UiLoop.Invoke(Back);
                case "tap": case "type": case "toggle": case "pick": case "date": case "time":
                    if (parts.Length < 2 || !int.TryParse(parts[1], out int n)) return "usage: " + cmd + " N" + (cmd == "tap" || cmd == "toggle" ? "" : " value");
                    if (cmd == "type" && parts.Length == 2) arg = "";
                    else if (cmd != "tap" && cmd != "toggle" && parts.Length < 3) return "usage: " + cmd + " N value";
                    return UiLoop.Invoke(() => Act(cmd, n, arg));
                default: return Help;
            }
        }

        static Application App => Application.Current;

        string Menu()
        {
            if (!(App?.MainPage is MasterDetailPage md)) return "no menu on this page";
            md.IsPresented = true;
            return null;
        }

        string Back()
        {
            var alert = PendingAlert.Open.LastOrDefault();
            if (alert != null) { alert.Answer(false); return null; }
            var top = App?.Modals.LastOrDefault() ?? App?.MainPage;
            if (top == null || top.SendBackButtonPressed()) return null;
            // An unhandled back only returns this note here, whereas Android's default back
            // handling would close or background the activity.
            return "back not handled: the app goes to the background";
        }

        string Act(string cmd, int n, string arg)
        {
            Build(out var items);
            if (n < 1 || n > items.Count) return $"no item {n} on the screen";
            var it = items[n - 1];
            var t = it.Target;
            if (!it.Enabled) return $"{n} is disabled";
            switch (cmd)
            {
                case "tap":
                    switch (t)
                    {
                        case PendingAlert a: a.Answer((bool)it.Extra); return null;
                        case Button b: b.SendClicked(); return null;
                        case ListView.Row r: ((ListView)it.Extra).NotifyRowTapped(r); return null;
                        case Page tab: ((TabbedPage)it.Extra).CurrentPage = tab; return null;
                        case Cell c: c.SendTapped(); return null;
                        case View v when Taps(v).Any(): foreach (var g in Taps(v).ToList()) g.SendTapped(v); return null;
                    }
                    break;
                case "toggle":
                    if (t is Switch s) { s.SetValueCore(Switch.IsToggledProperty, !s.IsToggled); return null; }
                    if (t is SwitchCell sc) { sc.SetValueCore(SwitchCell.OnProperty, !sc.On); return null; }
                    break;
                case "type":
                    if (t is Entry e)
                    {
                        e.SetFocused(true);
                        UiLoop.WaitIdle(IdleMaxMs, _deviceBusy);   // what the focus sets off runs before the keystrokes, as on a phone
                        e.SetValueCore(Entry.TextProperty, arg);
                        // The whole text is set in one step, whereas typing on a phone changes it
                        // one character at a time.
                        e.SetFocused(false);
                        return null;
                    }
                    if (t is Stepper st)
                    {
                        if (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return "not a number: " + arg;
                        st.SetValueCore(Stepper.ValueProperty, v);
                        return null;
                    }
                    break;
                case "pick":
                    if (t is Picker p)
                    {
                        if (!int.TryParse(arg, out int i) || i < 0 || i >= p.Items.Count) return $"no choice {arg} in {n}";
                        p.SetValueCore(Picker.SelectedIndexProperty, i);
                        return null;
                    }
                    break;
                case "date":
                    if (t is DatePicker dp)
                    {
                        if (!DateTime.TryParseExact(arg, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return "usage: date N yyyy-mm-dd";
                        dp.SetValueCore(DatePicker.DateProperty, d, raiseOnEqual: true);
                        return null;
                    }
                    break;
                case "time":
                    if (t is TimePicker tp)
                    {
                        if (!TimeSpan.TryParseExact(arg, new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out var ts)) return "usage: time N hh:mm";
                        tp.SetValueCore(TimePicker.TimeProperty, ts);
                        return null;
                    }
                    break;
            }
            return $"cannot {cmd} {n}";
        }

        static IEnumerable<TapGestureRecognizer> Taps(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>();

        // ---------------------------------------------------------------- rendering

        StringBuilder _sb;
        List<Item> _items;

        string Build(out List<Item> items)
        {
            _sb = new StringBuilder();
            items = _items = new List<Item>();
            foreach (var action in DeviceActions.TakeNew()) _sb.AppendLine("(device: " + action + ")");
            var alert = PendingAlert.Open.LastOrDefault();
            if (alert != null)
            {
                _sb.AppendLine("== " + alert.Title + " ==");
                if (!string.IsNullOrEmpty(alert.Message)) _sb.AppendLine(alert.Message);
                if (alert.Accept != null) Number(alert, "(" + alert.Accept + ")", true, true);
                Number(alert, "(" + alert.Cancel + ")", false, true);
            }
            else if (App?.MainPage == null) _sb.AppendLine("(no application)");
            else ShowPage(App.Modals.LastOrDefault() ?? App.MainPage);
            return _sb.ToString();
        }

        void ShowPage(Page page)
        {
            switch (page)
            {
                case MasterDetailPage md: ShowPage(md.IsPresented ? md.Master : md.Detail); return;
                case NavigationPage nav: ShowPage(nav.CurrentPage); return;
                case TabbedPage tabs:
                    _sb.AppendLine("== " + tabs.Title + " ==");
                    var line = new StringBuilder("tabs:");
                    foreach (var tab in tabs.Children)
                    {
                        _items.Add(new Item { Target = tab, Extra = tabs, Enabled = true });
                        line.Append($" [{_items.Count}] {tab.Title}{(tab == tabs.CurrentPage ? "*" : "")}");
                    }
                    _sb.AppendLine(line.ToString());
                    if (tabs.CurrentPage != null) ShowPage(tabs.CurrentPage);
                    return;
                case null: return;
                default:
                    _sb.AppendLine("== " + page.Title + " ==");
                    Walk(page, true, true);
                    return;
            }
        }

        void Line(string text) { if (!string.IsNullOrWhiteSpace(text)) _sb.AppendLine("  " + text.Trim()); }

        void Number(object target, string text, object extra, bool enabled)
        {
            _items.Add(new Item { Target = target, Extra = extra, Enabled = enabled });
            _sb.AppendLine($"[{_items.Count}] {text}{(enabled ? "" : " -disabled-")}");
        }

        /// <summary>Prints o and what is under it; labels only when 'labels' (a tappable row already shows them).</summary>
        void Walk(BindableObject o, bool enabled, bool labels)
        {
            if (o is VisualElement ve)
            {
                if (!ve.IsVisible) return;
                enabled &= ve.IsEnabled;
            }
            switch (o)
            {
                case Label l: if (labels) Line(l.Text); return;
                case Button b: Number(b, "(" + (string.IsNullOrEmpty(b.Text) ? "image " + b.Image + ")" : b.Text + ")" + (b.Image == null ? "" : " image " + b.Image)), null, enabled); return;
                case Entry e:
                    var text = e.IsPassword ? new string('*', (e.Text ?? "").Length) : e.Text;
                    Number(e, $"[{text}_]" + (string.IsNullOrEmpty(e.Placeholder) ? "" : " " + e.Placeholder), null, enabled);
                    return;
                case Switch s: Number(s, s.IsToggled ? "switch [x] on" : "switch [ ] off", null, enabled); return;
                case Picker p: Number(p, PickerText(p), null, enabled); return;
                case DatePicker d: Number(d, "date " + d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), null, enabled); return;
                case TimePicker t: Number(t, "time " + t.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture), null, enabled); return;
                case Stepper st: Number(st, "stepper " + st.Value.ToString(CultureInfo.InvariantCulture), null, enabled); return;
                case ProgressBar pb: Line($"progress {pb.Progress * 100:0}%"); return;
                case ActivityIndicator ai: if (ai.IsRunning) Line("(busy...)"); return;
                case ListView lv: ShowList(lv, enabled); return;
                case TableView tv:
                    foreach (var section in tv.Root ?? Enumerable.Empty<TableSection>())
                    {
                        if (!string.IsNullOrWhiteSpace(section.Title)) _sb.AppendLine("  -- " + section.Title.Trim() + " --");
                        foreach (var cell in section) ShowCell(cell, enabled);
                    }
                    return;
                case View v when labels && Taps(v).Any():
                    Number(v, "» " + Summary(v), null, enabled);
                    WalkKids(v, enabled, false);
                    return;
            }
            WalkKids(o, enabled, labels);
        }

        void WalkKids(BindableObject o, bool enabled, bool labels)
        {
            IEnumerable<BindableObject> kids = o.LogicalKids;
            if (o is Grid) kids = kids.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
            foreach (var kid in kids.ToList()) Walk(kid, enabled, labels);
        }

        void ShowList(ListView lv, bool enabled)
        {
            if (lv.HeaderElement != null) Walk(lv.HeaderElement, enabled, true);
            foreach (var row in lv.Rows())
            {
                if (row.IsGroupHeader) { _sb.AppendLine("  # " + Summary(row.Cell)); continue; }
                Number(row, "» " + Summary(row.Cell), lv, enabled && row.Cell.IsEnabled);
                WalkKids(row.Cell, enabled, false);
            }
        }

        void ShowCell(Cell cell, bool enabled)
        {
            enabled &= cell.IsEnabled;
            switch (cell)
            {
                case SwitchCell sc: Number(sc, $"{sc.Text} [{(sc.On ? "x" : " ")}]", null, enabled); return;
                case TextCell tc: Number(tc, "» " + Summary(tc), null, enabled); return;
                case ViewCell vc when vc.HasTapped:
                    Number(vc, "» " + Summary(vc), null, enabled);
                    WalkKids(vc, enabled, false);
                    return;
                default: WalkKids(cell, enabled, true); return;
            }
        }

        /// <summary>The texts a row shows: its labels (and a text cell's text), joined.</summary>
        static string Summary(BindableObject o)
        {
            var texts = new List<string>();
            void Collect(BindableObject x)
            {
                if (x is VisualElement ve && !ve.IsVisible) return;
                if (x is Label l) texts.Add(l.Text);
                if (x is TextCell tc) { texts.Add(tc.Text); texts.Add(tc.Detail); }
                var kids = x is Grid ? x.LogicalKids.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn) : x.LogicalKids;
                foreach (var k in kids.ToList()) Collect(k);
            }
            Collect(o);
            return string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim().Replace("\n", " ")));
        }

        static string PickerText(Picker p)
        {
            var items = p.Items;
            // With more than twelve items, only the first six and the last two are listed, whereas
            // an Android picker dialog shows every item. For 20 items the list reads 0 to 5,
            // "...", then 18 and 19. The pick command still accepts any index below Count.
            var choices = items.Count <= 12
                ? items.Select((x, i) => $"{i}={x}")
                : items.Take(6).Select((x, i) => $"{i}={x}").Concat(new[] { "..." })
                    .Concat(items.Skip(items.Count - 2).Select((x, i) => $"{items.Count - 2 + i}={x}"));
            var title = string.IsNullOrEmpty(p.Title) ? "" : p.Title + ": ";
            return $"pick {title}<{(p.SelectedIndex >= 0 ? items[p.SelectedIndex] : "-")}>  {{{string.Join(" ", choices)}}}";
        }
    }
}
