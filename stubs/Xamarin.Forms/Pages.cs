// Stand-in for Xamarin.Forms written for this project: pages, navigation stacks, alerts and the Application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Of<Page, string>(nameof(Title));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public FileImageSource Icon { get; set; }

        /// <summary>Shows an alert with one button; completes when the user answers it on the screen.</summary>
        public Task DisplayAlert(string title, string message, string cancel) => PendingAlert.Show(title, message, null, cancel);
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => PendingAlert.Show(title, message, accept, cancel);

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        /// <summary>A modal page pops itself; any other page leaves the back button unhandled.</summary>
        protected virtual bool OnBackButtonPressed()
        {
            if (!(Parent is Application app) || app.MainPage == this) return false;
            app.PopModal();
            return true;
        }
    }

    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Of<ContentPage, View>(nameof(Content), null,
            BindingMode.OneWay, p => p.Adopt(p.Content));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        internal override IEnumerable<BindableObject> LogicalKids { get { if (Content != null) yield return Content; } }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page; }
        public Page Page { get; }
    }

    public class NavigationPage : Page
    {
        readonly List<Page> _stack = new List<Page>();
        public NavigationPage(Page root) { Push(root); }

        public Color BarBackgroundColor { get; set; }
        public Page CurrentPage => _stack.LastOrDefault();
        internal IReadOnlyList<Page> Stack => _stack.ToList();

        public event EventHandler<NavigationEventArgs> Popped;

        void Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            _stack.Add(page);
            Adopt(page);
        }

        public Task PushAsync(Page page)
        {
            Push(page);
            return Task.CompletedTask;
        }

        /// <summary>Pops the top page; at the root it does nothing and returns null.</summary>
        public Task<Page> PopAsync()
        {
            if (_stack.Count <= 1) return Task.FromResult<Page>(null);
            var page = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (_stack.Count > 1) { PopAsync(); return true; }
            return base.OnBackButtonPressed();
        }

        internal override IEnumerable<BindableObject> LogicalKids => _stack.ToList();
    }

    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty =
            BindableProperty.Of<MasterDetailPage, bool>(nameof(IsPresented), false, BindingMode.TwoWay);
        Page _master, _detail;
        public Page Master { get => _master; set { _master = value; Adopt(value); } }
        public Page Detail { get => _detail; set { _detail = value; Adopt(value); } }
        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented) { IsPresented = false; return true; }
            return Detail?.SendBackButtonPressed() ?? false;
        }

        internal override IEnumerable<BindableObject> LogicalKids => new BindableObject[] { _master, _detail }.Where(p => p != null);
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        T _current;
        protected MultiPage() { Children = new PageCollection(this); }
        public IList<T> Children { get; }
        public T CurrentPage { get => _current; set => _current = value; }

        protected override bool OnBackButtonPressed()
            => CurrentPage != null && CurrentPage.SendBackButtonPressed() || base.OnBackButtonPressed();

        internal override IEnumerable<BindableObject> LogicalKids => Children.ToList();

        sealed class PageCollection : ElementCollection<T>
        {
            readonly MultiPage<T> _owner;
            public PageCollection(MultiPage<T> owner) : base(owner) { _owner = owner; }
            /// <summary>
            /// Only insertion is handled, so removing the current page leaves CurrentPage pointing
            /// at it; in Xamarin.Forms, MultiPage moves CurrentPage to the first remaining child
            /// when that happens.
            /// </summary>
            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                if (_owner.CurrentPage == null) _owner.CurrentPage = item;
            }
        }
    }

    public class TabbedPage : MultiPage<Page>
    {
        public Color BarBackgroundColor { get; set; }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    /// <summary>Navigation of an element: the nearest NavigationPage above it when called (else the app's), and the app's modal stack.</summary>
    sealed class NavigationProxy : INavigation
    {
        readonly Element _owner;
        public NavigationProxy(Element owner) { _owner = owner; }

        NavigationPage Nav()
        {
            for (var e = _owner; e != null; e = e.Parent)
                if (e is NavigationPage n) return n;
            return Application.Current?.MainNavigation();
        }

        static Application App => Application.Current ?? throw new InvalidOperationException("No Application");
        public IReadOnlyList<Page> NavigationStack => Nav()?.Stack ?? new List<Page>();
        public IReadOnlyList<Page> ModalStack => Application.Current?.Modals.ToList() ?? new List<Page>();
        public Task PushAsync(Page page)
            => (Nav() ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.")).PushAsync(page);
        public Task<Page> PopAsync() => Nav()?.PopAsync() ?? Task.FromResult<Page>(null);
        public Task PushModalAsync(Page page) { App.PushModal(page); return Task.CompletedTask; }
        /// <summary>
        /// An empty modal stack gives a null page here; on Android, Xamarin.Forms throws
        /// InvalidOperationException in that case.
        /// </summary>
        public Task<Page> PopModalAsync() => Task.FromResult(App.PopModal());
    }

    public class Application : Element
    {
        Page _mainPage;
        internal readonly List<Page> Modals = new List<Page>();

        public Application() { Current = this; }

        public static Application Current { get; set; }
        /// <summary>
        /// These values live only as long as this object; in Xamarin.Forms they are loaded from
        /// storage and written back by SavePropertiesAsync, which this stub lacks.
        /// </summary>
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>Setting it shows the new page and drops the modal pages, as the Android platform does.</summary>
        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                _mainPage = value;
                Modals.Clear();
                Adopt(value);
            }
        }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        internal void SendStart() => OnStart();

        internal void PushModal(Page page)
        {
            Modals.Add(page);
            Adopt(page);
        }

        internal Page PopModal()
        {
            if (Modals.Count == 0) return null;
            var page = Modals[Modals.Count - 1];
            Modals.RemoveAt(Modals.Count - 1);
            return page;
        }

        /// <summary>The navigation page the main page shows (a MasterDetailPage's Detail, a tab's page).</summary>
        internal NavigationPage MainNavigation()
        {
            for (var p = _mainPage; p != null;)
                switch (p)
                {
                    case NavigationPage n: return n;
                    case MasterDetailPage m: p = m.Detail; break;
                    case TabbedPage t: p = t.CurrentPage; break;
                    default: return null;
                }
            return null;
        }

        internal override IEnumerable<BindableObject> LogicalKids => new[] { _mainPage }.Concat(Modals).Where(p => p != null).ToList();
    }
}
