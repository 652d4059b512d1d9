// Phone stand-in: the screen and the finger. Brings pages on screen as the platform's renderers do
// (enabled, Appearing/Disappearing), prints the visible page as text, shows dialogs and acts on elements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Zalvira.App.Mobile.Host
{
	public sealed class Screen
	{
		sealed class Dialog { public string Text; public Func<string, bool> Answer; public Action Cancel; }

		readonly List<Dialog> dialogs = new List<Dialog>();
		readonly List<Func<string, string>> items = new List<Func<string, string>>();
		readonly Dictionary<int, Action> holds = new Dictionary<int, Action>();
		List<Page> visible = new List<Page>();
		Page shown;

		/// <summary>Raised for each page that comes on screen (where a renderer would be made).</summary>
		public event Action<Page> PageShown;

		public Screen()
		{
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => Open(
				$"[alert] {a.Title}: {a.Message}" + Buttons(a.Accept, a.Cancel),
				s => Is(s, a.Accept) ? Done(() => a.SetResult(true)) : Is(s, a.Cancel) && Done(() => a.SetResult(false)), () => a.SetResult(false)));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) =>
			{
				var buttons = (a.Buttons ?? new string[0]).Append(a.Destruction).Append(a.Cancel).Where(b => b != null).ToArray();
				Open($"[action sheet] {a.Title}:" + Buttons(buttons),
					s => buttons.FirstOrDefault(b => Is(s, b)) is string b && Done(() => a.SetResult(b)), () => a.SetResult(a.Cancel));
			});
			MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => Open(
				$"[prompt] {a.Title}: {a.Message} \"{a.Placeholder}\"{Buttons(a.Accept, a.Cancel)} (answer TEXT, or {a.Cancel})",
				s => Done(() => a.SetResult(Is(s, a.Cancel) ? null : s)), () => a.SetResult(null)));
		}

		static string Buttons(params string[] buttons) => string.Concat(buttons.Where(b => b != null).Select(b => $" [{b}]"));

		static bool Done(Action act) { act(); return true; }

		static string Set(Action act) { act(); return null; }

		public static bool Is(string answer, string button) => button != null && string.Equals(answer.Trim(), button, StringComparison.OrdinalIgnoreCase);

		/// <summary>Opens a dialog: printed now, answered later (oldest first).</summary>
		public void Open(string text, Func<string, bool> answer, Action cancel)
		{
			var d = new Dialog { Text = text, Answer = answer, Cancel = cancel };
			dialogs.Add(d);
			Console.Out.WriteLine(text);
		}

		public string Answer(string text)
		{
			if (dialogs.Count == 0) return "no dialog is open";
			if (!dialogs[0].Answer(text)) return "not a button of: " + dialogs[0].Text;
			dialogs.RemoveAt(0);
			return null;
		}

		/// <summary>The pages on screen, outermost first: the top modal (else the main page) and the pages it shows.</summary>
		public static List<Page> VisiblePages() => Chain(Roots().LastOrDefault());

		static IEnumerable<Page> Roots() => Application.Current?.MainPage is Page main ? Enumerable.Prepend(main.Navigation.ModalStack, main) : new Page[0];

		static List<Page> Chain(Page page)
		{
			var chain = new List<Page>();
			for (; page != null; page = (page as FlyoutPage)?.Detail ?? (page as IPageContainer<Page>)?.CurrentPage)
				chain.Add(page);
			return chain;
		}

		/// <summary>After each piece of main-thread work, as the platform's renderers do: each page shown by the
		/// main page or a modal is enabled (also under a modal); the top ones appear, the ones left disappear.</summary>
		public void Sync()
		{
			foreach (var page in Roots().SelectMany(Chain).Where(p => !p.IsPlatformEnabled).ToList())
			{
				page.IsPlatformEnabled = true;
				if (page is FlyoutPage f) f.Flyout.IsPlatformEnabled = true;
				PageShown?.Invoke(page);
			}
			var now = VisiblePages();
			if (now.SequenceEqual(visible)) return;
			foreach (var page in visible.Except(now).Reverse()) page.SendDisappearing();
			var shownNow = now.Except(visible).ToList();
			visible = now;
			foreach (var page in shownNow) page.SendAppearing();
		}

		/// <summary>As the platform does while a modal pops: its pages disappear before the pop completes.</summary>
		public void ModalPopping(Page modal)
		{
			var leaving = visible.Intersect(Chain(modal)).ToList();
			visible = visible.Except(leaving).ToList();
			foreach (var page in Enumerable.Reverse(leaving)) page.SendDisappearing();
		}

		/// <summary>Prints the page when another one is on screen.</summary>
		public void ShowIfChanged()
		{
			var top = visible.LastOrDefault();
			if (top != shown) Show();
		}

		public void Show()
		{
			shown = visible.LastOrDefault();
			items.Clear();
			holds.Clear();
			if (shown == null) { Console.Out.WriteLine("== (no page) =="); return; }
			Console.Out.WriteLine($"== {shown.GetType().Name}{(string.IsNullOrEmpty(shown.Title) ? "" : $" \"{shown.Title}\"")} ==");
			Walk(shown, "");
			var toolbar = visible.SelectMany(p => p.ToolbarItems).ToList();
			foreach (var t in toolbar) Add("", $"Toolbar [{t.Text}]", _ => ((IMenuItemController)t).Activate());
			if (visible.OfType<FlyoutPage>().FirstOrDefault() is FlyoutPage flyout)
			{
				Console.Out.WriteLine("-- menu --");
				Walk(flyout.Flyout, "");
			}
			foreach (var d in dialogs) Console.Out.WriteLine(d.Text);
		}

		void Add(string indent, string text, Action<string> act, Element e = null) => Add(indent, text, act == null ? null : s => { act(s); return null; }, e);

		void Add(string indent, string text, Func<string, string> act, Element e)
		{
			bool off = act != null && e is VisualElement { IsEnabled: false };
			items.Add(off ? _ => "disabled" : act);
			Console.Out.WriteLine($"{indent}{items.Count} {text}{(off ? " (disabled)" : "")}");
		}

		void Walk(Element e, string indent, bool inRow = false)
		{
			if (e is VisualElement v && !v.IsVisible) return;
			var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
			Action<string> tapped = tap == null ? null : _ => tap.SendTapped((View)e);
			void Put(string text, Action<string> act) => Add(indent, text, act, e);
			void Try(string text, Func<string, string> act) => Add(indent, text, act, e);
			switch (e)
			{
				case Label l:
					var text = l.FormattedText?.ToString() ?? l.Text;
					if (!inRow && !string.IsNullOrEmpty(text) || tapped != null) Put((tapped != null ? "Tap " : "") + text, tapped);
					return;
				case Button b: Put($"Button [{b.Text}]", _ => b.SendClicked()); return;
				case ImageButton ib: Put($"ImageButton [{Name(ib.Source)}]", _ => ib.SendClicked()); return;
				case UI.Controls.ImageWithLongPressGesture lp:
					Put($"Image [{Name(lp.Source)}] (hold: long press)", _ => lp.HandleTap(lp, EventArgs.Empty));
					holds[items.Count] = () => lp.HandleLongTap(lp, EventArgs.Empty);
					return;
				case Image im when tapped != null: Put($"Tap image [{Name(im.Source)}]", tapped); return;
				case Image im when !inRow && im.Source is UriImageSource: Put($"Image [{Name(im.Source)}]", null); return;
				case SearchBar sb:
					Put($"SearchBar \"{sb.Placeholder}\": {sb.Text}", s => { sb.Text = s; sb.OnSearchButtonPressed(); });
					return;
				case Entry en:
					Put($"Entry \"{en.Placeholder}\": {(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}{Error(en)}", s => { en.Text = s; en.SendCompleted(); });
					return;
				case Editor ed: Put($"Editor \"{ed.Placeholder}\": {ed.Text}{Error(ed)}", s => { ed.Text = s; ed.SendCompleted(); }); return;
				case Switch sw: Put($"Switch {(sw.IsToggled ? "on" : "off")}", _ => sw.IsToggled = !sw.IsToggled); return;
				case CheckBox cb: Put($"CheckBox {(cb.IsChecked ? "checked" : "unchecked")}", _ => cb.IsChecked = !cb.IsChecked); return;
				case Picker pk:
					var options = Options(pk);
					Try($"Picker \"{pk.Title}\": {(pk.SelectedIndex >= 0 ? options[pk.SelectedIndex] : "")} (options: {string.Join(" | ", options)}){Error(pk)}",
						s => s == null ? "use pick N OPTION" : Options(pk).FindIndex(o => Is(s, o)) is int i and >= 0 ? Set(() => pk.SelectedIndex = i) : "no such option");
					return;
				case TimePicker tp:
					Try($"TimePicker {tp.Time:hh\\:mm}", s => TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out var t) ? Set(() => tp.Time = t) : "not a time (hh:mm)");
					return;
				case ActivityIndicator ai: if (ai.IsRunning) Put("(busy)", null); return;
				case ProgressBar pb: Put($"Progress {pb.Progress:P0}", null); return;
				case ListView lv:
					if (lv.Header is Element header) Walk(header, indent);
					var cells = lv.TemplatedItems;
					for (int i = 0; i < cells.Count; i++)
					{
						var cell = cells[i];
						int row = i;
						Put("Row " + CellText(cell), _ => lv.NotifyRowTapped(row, cell));
						if (cell is ViewCell vc) Walk(vc.View, indent + "    ", true);
					}
					return;
				case TableView tv:
					foreach (var section in tv.Root)
					{
						if (!string.IsNullOrEmpty(section.Title)) Put(section.Title, null);
						foreach (var cell in section)
							Try(CellText(cell), s => cell is not EntryCell ec ? Set(() => Tap(cell)) : s == null ? "use type N TEXT" : Set(() => { ec.Text = s; ec.SendCompleted(); }));
					}
					return;
			}
			if (tapped != null) Put("Tap area:", tapped);
			foreach (var child in ((IElementController)e).LogicalChildren) Walk(child, tapped != null ? indent + "    " : indent, inRow);
		}

		/// <summary>The PickerEx renderer's part: an item shows as its ItemDisplayMember property.</summary>
		static List<string> Options(Picker pk) => pk is UI.Controls.PickerEx { ItemDisplayMember: { Length: > 0 } member } && pk.ItemsSource != null
			? pk.ItemsSource.Cast<object>().Select(x => x as string ?? x?.GetType().GetProperty(member)?.GetValue(x) as string)
				.Select(t => string.IsNullOrEmpty(t) ? "(Select an option)" : t).ToList()
			: pk.Items.ToList();

		/// <summary>The Android ValidationEffect's part: an edit field shows its view model's first error for the effect's property.</summary>
		static string Error(Element e) => e.Effects.OfType<UI.Effects.ValidationEffect>().FirstOrDefault() is { } effect && e.BindingContext is UI.ViewModels.ViewModel vm
			&& vm.GetErrors(effect.PropertyName)?.Cast<UI.ViewModels.ValidationError>().FirstOrDefault()?.Message is string message ? $" (error: {message})" : "";

		static string CellText(Cell cell) => cell switch
		{
			SwitchCell s => $"{s.Text} [{(s.On ? "on" : "off")}]",
			EntryCell en => $"{en.Label} \"{en.Placeholder}\": {en.Text}",
			TextCell t => string.Join(" | ", new[] { t.Text, t.Detail }.Where(x => !string.IsNullOrEmpty(x))),
			ViewCell v => string.Join(" | ", Texts(v.View)),
			_ => cell.GetType().Name
		};

		static IEnumerable<string> Texts(Element e) =>
			e is VisualElement v && !v.IsVisible ? Enumerable.Empty<string>()
			: e is Label l ? new[] { l.FormattedText?.ToString() ?? l.Text }.Where(t => !string.IsNullOrEmpty(t))
			: ((IElementController)e).LogicalChildren.SelectMany(Texts);

		static void Tap(Cell cell)
		{
			if (cell is SwitchCell s) s.On = !s.On;
			else typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cell, null);
		}

		static string Name(ImageSource source) => source switch
		{
			FileImageSource f => f.File,
			UriImageSource u => u.Uri?.ToString(),
			_ => source?.GetType().Name
		};

		/// <summary>Taps element N, or types/picks TEXT into it.</summary>
		public string Act(int n, string text)
		{
			if (n < 1 || n > items.Count) return $"no element {n} (show lists them)";
			return items[n - 1] == null ? $"{n} is not tappable" : items[n - 1](text);
		}

		/// <summary>Long-presses element N (an image with a long-press gesture).</summary>
		public string Hold(int n) => holds.TryGetValue(n, out var hold) ? Set(hold) : $"{n} has no long press";

		/// <summary>The phone's back button, as the Android platform handles it.</summary>
		public string Back()
		{
			if (dialogs.Count > 0)
			{
				dialogs[0].Cancel();
				dialogs.RemoveAt(0);
				return null;
			}
			var app = Application.Current;
			var root = app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage;
			// When no page handles the back button, this stub only reports it and the session
			// keeps running. On Android, the Forms activity passes an unhandled back press to the
			// base activity, which finishes it.
			return root != null && root.SendBackButtonPressed() ? null : "back at the root page: the phone would close the app";
		}
	}
}
