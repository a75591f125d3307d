/*
 * The player's phone: a window holding apps, each with its views. The phone is Active while its
 * window shows. Opening an app closes the one that was open; an app initializes its views the
 * first time it opens, raises OnOpen every time and shows again the view it was left on (at first
 * its first view).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Baking.GUI.PhoneUI
{
    /// <summary>
    /// The phone that holds the apps and tracks which one is open. Me points at the most recently
    /// awakened phone.
    /// </summary>
    public class PhoneController : MonoBehaviour
    {
        [SerializeField] private GameObject window;
        [SerializeField] private List<MobileApp> apps = new List<MobileApp>();

        /// <summary>
        /// Awake assigns Me, and OnDestroy clears it only while it still points at this phone, so
        /// destroying an older phone doesn't wipe a newer one's registration.
        /// </summary>
        public static PhoneController Me { get; private set; }

        public bool Active => window.activeSelf;
        public MobileApp CurrentApp { get; private set; }

        private void Awake()
        {
            Me = this;
            // Each view gets its App here before anything can call MobileAppView.Show, which goes
            // through App and needs it set.
            apps.ForEach(x => x.BindViews());
        }

        private void OnDestroy()
        {
            if (Me == this)
            {
                Me = null;
            }
        }

        public void ForceShowPhone()
        {
            window.SetActive(true);
        }

        public void HideWindow()
        {
            // The app is closed before the window hides, leaving CurrentApp null. Reopening the
            // same app later then runs Open again instead of being skipped by the equality check
            // in OpenApp.
            CloseCurrentApp();
            window.SetActive(false);
        }

        public void OpenApp(MobileApp app)
        {
            ForceShowPhone();
            // Asking for the app that is already open only shows the window. Open is not called
            // again, so OnOpen does not fire twice.
            if (CurrentApp != app)
            {
                CloseCurrentApp();
                CurrentApp = app;
                app.Open();
            }
        }

        public void ForceOpenApp<TApp, TView>() where TApp : MobileApp where TView : MobileAppView
        {
            var app = GetApp<TApp>();
            OpenApp(app);
            // Needs an app of TApp in the list with a view of TView. GetApp returns null when no
            // app matches, and First throws InvalidOperationException when no view matches.
            app.ShowView(app.AllViews.OfType<TView>().First());
        }

        public T GetApp<T>() where T : MobileApp => apps.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches every app's views in list order and returns the first of type T, or null.
        /// </summary>
        public T GetView<T>() where T : MobileAppView => apps.SelectMany(x => x.AllViews).OfType<T>().FirstOrDefault();

        private void CloseCurrentApp()
        {
            CurrentApp?.Close();
            CurrentApp = null;
        }
    }

    public class MobileApp : MonoBehaviour
    {
        [SerializeField] private List<MobileAppView> views = new List<MobileAppView>();

        /// <summary>
        /// Set on the first Open so InitView runs once for each app instance, however often it is
        /// reopened.
        /// </summary>
        private bool viewInitialized;

        public event Action OnOpen;

        public List<MobileAppView> AllViews => views;
        public MobileAppView CurrentView { get; private set; }

        internal void BindViews()
        {
            views.ForEach(x => x.App = this);
        }

        internal void Open()
        {
            if (!viewInitialized)
            {
                viewInitialized = true;
                InitView();
            }

            gameObject.SetActive(true);
            OnOpenApp();
            OnOpen?.Invoke();
            if (views.Count > 0)
            {
                // Close hides CurrentView but does not clear it. So after a close and reopen, the
                // view that was current is shown again rather than views[0].
                ShowView(CurrentView ?? views[0]);
            }
        }

        internal void Close()
        {
            CurrentView?.Hide();
            OnCloseApp();
            gameObject.SetActive(false);
        }

        public void ShowView(MobileAppView view)
        {
            // When the view is already current, nothing is hidden, but ShowInApp still runs below,
            // so OnShowView fires again.
            if (CurrentView != view)
            {
                CurrentView?.Hide();
                CurrentView = view;
            }

            view.ShowInApp();
        }

        protected virtual void InitView()
        {
            foreach (var view in views)
            {
                view.Initialize();
            }
        }

        protected virtual void OnOpenApp()
        {
        }

        protected virtual void OnCloseApp()
        {
        }

        protected virtual void Update()
        {
        }
    }

    public class MobileAppView : MonoBehaviour
    {
        public MobileApp App { get; internal set; }
        public bool Active => gameObject.activeInHierarchy;
        protected virtual bool ShouldDisplayVirtualCursor => true;

        /// <summary>
        /// Goes through the owning app so the previously current view is hidden first.
        /// </summary>
        public void Show(bool instant)
        {
            App.ShowView(this);
        }

        internal void Initialize()
        {
            InitView();
        }

        internal void ShowInApp()
        {
            gameObject.SetActive(true);
            OnShowView();
        }

        internal void Hide()
        {
            gameObject.SetActive(false);
        }

        protected virtual void InitView()
        {
        }

        protected virtual void OnShowView()
        {
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// Shows the gamepad hint of the view's accept input when asked for.
        /// </summary>
        protected void ShowHintsForGamepad(bool accept, bool back, bool tabs, string acceptHintLocId)
        {
            if (accept)
            {
                Sushi.Game.Input.UIAccept.ShowUIHint(acceptHintLocId);
            }
        }
    }
}
