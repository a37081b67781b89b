// Stand-in for Acr.UserDialogs: progress dialogs that print when they are shown and hidden and keep PercentComplete.
using System;

namespace Acr.UserDialogs
{
	public interface IProgressDialog : IDisposable
	{
		string Title { get; set; }
		int PercentComplete { get; set; }
		bool IsShowing { get; }
		void Show();
		void Hide();
	}

	public interface IUserDialogs
	{
		IProgressDialog Loading(string title = null);
		IProgressDialog Progress(string title = null);
	}

	public class UserDialogs : IUserDialogs
	{
		public static IUserDialogs Instance { get; private set; }

		public static void Init(Android.App.Activity activity)
		{
			Instance = new UserDialogs();
		}

		public IProgressDialog Loading(string title = null)
		{
			// Unlike Acr.UserDialogs, whose Loading shows the dialog by default, this stub returns
			// it unshown until Show is called.
			return new ProgressDialog { Title = title ?? "Loading" };
		}

		public IProgressDialog Progress(string title = null)
		{
			var dialog = new ProgressDialog { Title = title };
			dialog.Show();
			return dialog;
		}

		class ProgressDialog : IProgressDialog
		{
			public string Title { get; set; }
			public int PercentComplete { get; set; }
			public bool IsShowing { get; private set; }

			public void Show()
			{
				IsShowing = true;
				Console.WriteLine("dialog shown " + Title);
			}

			public void Hide()
			{
				if (IsShowing)
				{
					IsShowing = false;
					Console.WriteLine("dialog hidden " + Title);
				}
			}

			public void Dispose()
			{
				Hide();
			}
		}
	}
}
