// Stand-in for Xamarin.Forms (pages): Page, ContentPage, NavigationPage with its stacks, Application and alerts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public interface INavigation
	{
		IReadOnlyList<Page> NavigationStack { get; }
		IReadOnlyList<Page> ModalStack { get; }
		Task PushAsync(Page page);
		Task<Page> PopAsync();
		Task PopToRootAsync();
		Task PushModalAsync(Page page);
		Task<Page> PopModalAsync();
		void RemovePage(Page page);
		void InsertPageBefore(Page page, Page before);
	}

	public class AlertArguments
	{
		public string Title { get; internal set; }
		public string Message { get; internal set; }
		public string Accept { get; internal set; }
		public string Cancel { get; internal set; }
		internal readonly TaskCompletionSource<bool> result = new TaskCompletionSource<bool>();

		public void SetResult(bool accepted)
		{
			Application.Current.alerts.Remove(this);
			result.TrySetResult(accepted);
		}
	}

	public class Page : VisualElement
	{
		public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.Of("HasNavigationBar", true);

		public string Title { get; set; }
		public string BackgroundImage { get; set; }
		public Thickness Padding { get; set; }
		internal bool isShown;

		public INavigation Navigation
		{
			get
			{
				for (Element e = Parent; e != null; e = e.Parent)
				{
					var navigationPage = e as NavigationPage;
					if (navigationPage != null)
					{
						return navigationPage.navigation;
					}
				}
				return new NavigationImpl(null);
			}
		}

		protected virtual void OnAppearing()
		{
		}

		protected virtual void OnDisappearing()
		{
		}

		protected virtual bool OnBackButtonPressed()
		{
			return false;
		}

		public bool SendBackButtonPressed()
		{
			return OnBackButtonPressed();
		}

		public virtual void SendAppearing()
		{
			if (isShown)
			{
				return;
			}
			isShown = true;
			Forms.Shown?.Invoke(this);
			OnAppearing();
		}

		public virtual void SendDisappearing()
		{
			if (!isShown)
			{
				return;
			}
			isShown = false;
			OnDisappearing();
		}

		/// <summary>
		/// Nothing is drawn in this stub. The alert is only queued in Application.Current.Alerts,
		/// and its task stays pending until SetResult is called on it, whereas Xamarin.Forms shows
		/// a platform dialog whose buttons complete the task.
		/// </summary>
		public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
		{
			var alert = new AlertArguments { Title = title, Message = message, Accept = accept, Cancel = cancel };
			Application.Current.alerts.Add(alert);
			return alert.result.Task;
		}

		public Task DisplayAlert(string title, string message, string cancel)
		{
			return DisplayAlert(title, message, null, cancel);
		}
	}

	public class ContentPage : Page
	{
		View content;

		public View Content
		{
			get { return content; }
			set
			{
				if (content != null)
				{
					OnChildRemoved(content);
				}
				content = value;
				if (content != null)
				{
					OnChildAdded(content);
				}
				ForceLayout();
			}
		}

		public override IEnumerable<Element> LogicalChildren
		{
			get { if (content != null) yield return content; }
		}

		internal override void LayoutChildren(double width, double height)
		{
			if (content != null)
			{
				content.Layout(new Rectangle(Padding.Left, Padding.Top, width - Padding.HorizontalThickness, height - Padding.VerticalThickness));
			}
		}

		internal override void OnChildMeasureInvalidated()
		{
			ForceLayout();
		}
	}

	public class NavigationPage : Page
	{
		internal readonly List<Page> stack = new List<Page>();
		internal readonly NavigationImpl navigation;

		public NavigationPage(Page root)
		{
			navigation = new NavigationImpl(this);
			stack.Add(root);
			root.Parent = this;
		}

		public static void SetHasNavigationBar(BindableObject page, bool value)
		{
			page.SetValue(HasNavigationBarProperty, value);
		}

		public Page CurrentPage { get { return stack.Last(); } }

		public override IEnumerable<Element> LogicalChildren
		{
			get { return stack; }
		}

		internal override void LayoutChildren(double width, double height)
		{
			CurrentPage.Layout(new Rectangle(0, 0, width, height));
		}

		internal override void OnChildMeasureInvalidated()
		{
			ForceLayout();
		}

		public override void SendAppearing()
		{
			isShown = true;
			Layout(new Rectangle(0, 0, Forms.ScreenSize.Width, Forms.ScreenSize.Height));
			CurrentPage.SendAppearing();
		}

		public override void SendDisappearing()
		{
			isShown = false;
			CurrentPage.SendDisappearing();
		}

		protected override bool OnBackButtonPressed()
		{
			if (CurrentPage.SendBackButtonPressed())
			{
				return true;
			}
			if (stack.Count > 1)
			{
				navigation.PopAsync();
				return true;
			}
			return false;
		}

		internal void Show(Page page)
		{
			page.Layout(new Rectangle(0, 0, Forms.ScreenSize.Width, Forms.ScreenSize.Height));
			if (isShown)
			{
				page.SendAppearing();
			}
		}
	}

	internal class NavigationImpl : INavigation
	{
		readonly NavigationPage owner;

		public NavigationImpl(NavigationPage aOwner)
		{
			owner = aOwner;
		}

		public IReadOnlyList<Page> NavigationStack { get { return owner == null ? new List<Page>() : owner.stack.ToList(); } }
		public IReadOnlyList<Page> ModalStack { get { return Application.Current.modals.ToList(); } }

		public Task PushAsync(Page page)
		{
			if (owner == null)
			{
				throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
			}
			owner.CurrentPage.SendDisappearing();
			owner.stack.Add(page);
			page.Parent = owner;
			owner.Show(page);
			return Task.CompletedTask;
		}

		public Task<Page> PopAsync()
		{
			if (owner == null || owner.stack.Count < 2)
			{
				return Task.FromResult<Page>(null);
			}
			var page = owner.CurrentPage;
			owner.stack.Remove(page);
			page.SendDisappearing();
			Forms.Hidden?.Invoke(page);
			owner.Show(owner.CurrentPage);
			return Task.FromResult(page);
		}

		public Task PopToRootAsync()
		{
			if (owner != null && owner.stack.Count > 1)
			{
				var top = owner.CurrentPage;
				top.SendDisappearing();
				foreach (var page in owner.stack.Skip(1).ToList())
				{
					owner.stack.Remove(page);
					Forms.Hidden?.Invoke(page);
				}
				owner.Show(owner.CurrentPage);
			}
			return Task.CompletedTask;
		}

		public void RemovePage(Page page)
		{
			owner.stack.Remove(page);
			page.SendDisappearing();
			Forms.Hidden?.Invoke(page);
		}

		public void InsertPageBefore(Page page, Page before)
		{
			owner.stack.Insert(owner.stack.IndexOf(before), page);
			page.Parent = owner;
		}

		public Task PushModalAsync(Page page)
		{
			var app = Application.Current;
			app.VisiblePage.SendDisappearing();
			app.modals.Add(page);
			page.Parent = app;
			page.Layout(new Rectangle(0, 0, Forms.ScreenSize.Width, Forms.ScreenSize.Height));
			page.SendAppearing();
			return Task.CompletedTask;
		}

		public Task<Page> PopModalAsync()
		{
			var app = Application.Current;
			if (app.modals.Count == 0)
			{
				return Task.FromResult<Page>(null);
			}
			var page = app.modals.Last();
			app.modals.Remove(page);
			page.SendDisappearing();
			Forms.Hidden?.Invoke(page);
			app.VisiblePage.SendAppearing();
			return Task.FromResult(page);
		}
	}

	public class Application : Element
	{
		Page mainPage;
		internal readonly List<Page> modals = new List<Page>();
		internal readonly List<AlertArguments> alerts = new List<AlertArguments>();

		public static Application Current { get; set; }

		public Application()
		{
			Current = this;
		}

		public Page MainPage
		{
			get { return mainPage; }
			set
			{
				if (mainPage != null)
				{
					mainPage.SendDisappearing();
					Forms.Hidden?.Invoke(mainPage);
				}
				mainPage = value;
				mainPage.Parent = this;
			}
		}

		public Page VisiblePage { get { return modals.Count > 0 ? modals.Last() : mainPage; } }
		public IReadOnlyList<Page> ModalStack { get { return modals; } }
		public IReadOnlyList<AlertArguments> Alerts { get { return alerts; } }

		protected virtual void OnStart()
		{
		}

		protected virtual void OnSleep()
		{
		}

		protected virtual void OnResume()
		{
		}

		public void SendStart()
		{
			OnStart();
		}

		public void SendSleep()
		{
			OnSleep();
		}

		public void SendResume()
		{
			OnResume();
		}
	}
}
