/*
 * Runs a setup wizard window that switches between an install page sequence and an uninstall page
 * sequence, hosting one page at a time in pageHost. The load handler wires buttons and subscribes
 * to InstallState events, builds both page lists and picks the starting page. _currentPageIndex
 * tracks the position in whichever list the _isInstalling and _isUninstalling flags select, and
 * UpdateButtons redraws the button bar after every move. Finish runs the chosen job, blocking
 * window closing until it ends, and then shows the Close, Back or refreshed buttons depending on
 * the result and the page shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LorlaDor
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Built once when the field is initialized, before the constructor body runs, and applied
		/// as the window title on load.
		/// </summary>
		private string _title = InstallState.ProductTitle + " v" + InstallState.Version;

		private List<UserControl> _installPages;
		private List<UserControl> _uninstallPages;
		private int _currentPageIndex;
		private bool _isInstalling; //install
		private bool _isUninstalling; //uninstall

		public MainWindow()
		{
			InitializeComponent();

			Loaded += new RoutedEventHandler(MainWindow_Loaded);
		}

		#region "event handlers"

		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			this.backButton.Click += new RoutedEventHandler(this.BackButton_Click);
			this.nextButton.Click += new RoutedEventHandler(this.NextButton_Click);
			this.uninstallButton.Click += new RoutedEventHandler(this.UninstallButton_Click);
			this.installButton.Click += new RoutedEventHandler(this.InstallButton_Click);
			this.acceptButton.Click += new RoutedEventHandler(this.AcceptButton_Click);
			this.closeButton.Click += new RoutedEventHandler(this.CloseButton_Click);
			InstallState.InstallDirectory = InstallState.GetDefaultInstallDirectory(InstallState.Is64BitOs);
			// && binds tighter than ||, so this is (64-bit OS and IsInstalled(true)) or
			// IsInstalled(false), the same test LoadPages makes.
			this.uninstallButton.IsEnabled = InstallState.Is64BitOs && InstallState.IsInstalled(true) || InstallState.IsInstalled(false);

			// These callbacks may arrive from the worker thread of a running job, so each handler
			// marshals onto the UI thread through Dispatcher.Invoke.
			InstallState.UpdateProgress += this.UpdateProgress;
			InstallState.CloseWizard += this.CloseWizard;
			InstallState.ChangePage += this.ChangePage;

			this.Title = _title;

			this.LoadPages();

			this.Closed += new EventHandler(this.MainInstallWindow_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainInstallWindow_Closing);
		}

		void MainInstallWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A null WindowClosing allows closing; otherwise a false return cancels it, which is
			// how Finish keeps the window open during a job.
			if (InstallState.WindowClosing != null && !InstallState.WindowClosing(false))
			{
				e.Cancel = true;
			}
		}

		void MainInstallWindow_Closed(object sender, EventArgs e)
		{
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			CloseWizard();
		}

		private void UpdateProgress(string message, double progressAmount)
		{
			this.Dispatcher.Invoke(delegate ()
			{
				InstallState.ProgressView.AppendMessage(message);
				InstallState.ProgressView.IncrementProgress(progressAmount);
			});
		}

		private void CloseWizard()
		{
			this.Dispatcher.Invoke(delegate ()
			{
				this.Close();
			});
		}

		/// <summary>
		/// IndexOf returns -1 for a page outside the active list, such as the welcome view, so Next
		/// from there moves to index 0.
		/// </summary>
		private void ChangePage(object page)
		{
			this.Dispatcher.Invoke(delegate ()
			{
				this.pageHost.Content = page;
				// The finish page is in neither list, so the index keeps its last value while it
				// is shown.
				if (!(page is FinishPage))
				{
					if (this._isInstalling)
					{
						this._currentPageIndex = this._installPages.IndexOf(page as UserControl);
					}
					else
					{
						this._currentPageIndex = this._uninstallPages.IndexOf(page as UserControl);
					}
				}
			});
		}

		#endregion

		private void LoadPages()
		{
			// Runs first so that the InstallState views read below exist before they are put into
			// the lists.
			InstallState.InitializePages();

			this._installPages = new List<UserControl>();
			this._installPages.Add(InstallState.InstallOptionsView);
			this._installPages.Add(InstallState.InstallLocationView);
			this._installPages.Add(InstallState.TermsView);
			// List order is the wizard order. ProgressView is last in both lists and is shared, so
			// its title is reset by each Start method.
			this._installPages.Add(InstallState.ProgressView);

			this._uninstallPages = new List<UserControl>();
			this._uninstallPages.Add(InstallState.UninstallConfirmView);
			this._uninstallPages.Add(InstallState.ProgressView);

			bool installedAs64Bit = InstallState.Is64BitOs && InstallState.IsInstalled(true);
			bool installedAs32Bit = InstallState.IsInstalled(false);

			// Uninstall requests win; with no install found the install wizard starts directly;
			// otherwise the welcome view offers both choices.
			if (InstallState.IsUninstallFromControlPanel || InstallState.IsUninstallRequested)
			{
				StartUninstallWizard();
			}
			else if (!installedAs64Bit && !installedAs32Bit)
			{
				StartInstallWizard();
			}
			else
			{
				this.ChangePage(InstallState.WelcomeView);
			}

			this.UpdateButtons();
		}

		private void BackButton_Click(object sender, RoutedEventArgs e)
		{
			PreviousPage();
		}

		private void NextButton_Click(object sender, RoutedEventArgs e)
		{
			NextPage();
		}

		private void UninstallButton_Click(object sender, RoutedEventArgs e)
		{
			StartUninstallWizard();
		}

		private void InstallButton_Click(object sender, RoutedEventArgs e)
		{
			StartInstallWizard();
		}

		private void AcceptButton_Click(object sender, RoutedEventArgs e)
		{
			this.Finish();
		}

		/// <summary>
		/// Pre-increment moves before indexing. UpdateButtons hides Next on the last index, so the
		/// index stays in range.
		/// </summary>
		private void NextPage()
		{
			if (this._isInstalling)
			{
				this.ChangePage(this._installPages[++this._currentPageIndex]);
			}
			else
			{
				this.ChangePage(this._uninstallPages[++this._currentPageIndex]);
			}

			this.UpdateButtons();
		}

		private void PreviousPage()
		{
			// From the first page of either list, Back returns to the welcome view rather than
			// stepping below zero.
			if (this._currentPageIndex == 0)
			{
				this.ChangePage(InstallState.WelcomeView);
			}
			else
			{
				if (this._isInstalling)
				{
					this.ChangePage(this._installPages[--this._currentPageIndex]);
				}
				else
				{
					this.ChangePage(this._uninstallPages[--this._currentPageIndex]);
				}
			}

			this.UpdateButtons();
		}

		private async void Finish()
		{
			// The window refuses closing until the job has ended.
			InstallState.WindowClosing = force => false;
			if (this._isInstalling)
			{
				// Moves from the terms page (install index 2) to the progress page (index 3)
				// before the job starts.
				this.NextPage();

				bool succeeded = await ObriniaInstaller.InstallAsync();
				InstallState.WindowClosing = null;
				// The job may have changed the page through ChangePage while it ran (the shown page is
				// checked, as the index stays on the FinishPage and is -1 outside the lists). In that
				// case only the buttons are refreshed and Close is not shown.
				if (!(this.pageHost.Content is ProgressPage))
				{
					this.UpdateButtons();
					return;
				}

				// On failure Back is shown so the user can return from the progress page and
				// retry.
				if (!succeeded)
				{
					this.backButton.Visibility = Visibility.Visible;
					return;
				}
			}
			else
			{
				// Moves from the confirm page (uninstall index 0) to the progress page (index 1).
				this.NextPage();
				// Task.Run keeps the uninstall off the UI thread so the window stays responsive
				// while progress updates arrive.
				await Task.Run(() => Uninstaller.StartUninstall(true));
				InstallState.WindowClosing = null;
			}

			this.closeButton.Visibility = Visibility.Visible;
		}

		private void StartUninstallWizard()
		{
			this._isUninstalling = true;
			this._isInstalling = false;
			this._currentPageIndex = 0;
			this.ChangePage(this._uninstallPages[this._currentPageIndex]);
			this.UpdateButtons();
			InstallState.ProgressView.TitleTextBlock.Text = "Uninstalling";
		}

		private void StartInstallWizard()
		{
			this._isInstalling = true;
			this._isUninstalling = false;
			this._currentPageIndex = 0;
			this.ChangePage(this._installPages[this._currentPageIndex]);
			this.UpdateButtons();
			InstallState.ProgressView.TitleTextBlock.Text = "Installing";
		}

		private void UpdateButtons()
		{
			// Everything is hidden first, so each branch below only shows what its page needs;
			// closeButton is not managed here.
			this.installButton.Visibility = Visibility.Hidden;
			this.uninstallButton.Visibility = Visibility.Hidden;
			this.nextButton.Visibility = Visibility.Hidden;
			this.backButton.Visibility = Visibility.Hidden;
			this.acceptButton.Visibility = Visibility.Hidden;

			if (this.pageHost.Content is FinishPage)
			{
				// "Modify" appears when any install is detected, whether through the flag or the
				// enabled Uninstall button.
				if (InstallState.HasExistingInstallation || this.uninstallButton.IsEnabled)
				{
					this.installButton.Content = "Modify";
				}
				else
				{
					this.installButton.Content = "Install";
				}

				this.installButton.Visibility = Visibility.Visible;
				this.uninstallButton.Visibility = Visibility.Visible;
			}
			else if (this._isInstalling)
			{
				if (this.pageHost.Content is TermsPage)
				{
					this.backButton.Visibility = Visibility.Visible;
					this.acceptButton.Content = "Accept & Install";
					this.acceptButton.Visibility = Visibility.Visible;
				}
				else if (!(this.pageHost.Content is ProgressPage))
				{
					this.backButton.Visibility = Visibility.Visible;

					// With four install pages, the options page (0) and location page (1) get
					// Next; the terms page is handled above.
					if (this._currentPageIndex < this._installPages.Count - 1)
					{
						this.nextButton.Visibility = Visibility.Visible;
					}
				}
			}
			else if (this._isUninstalling)
			{
				if (this.pageHost.Content is UninstallConfirmPage)
				{
					// An uninstall started from the control panel has no welcome view to go back
					// to, so Back stays hidden.
					if (!InstallState.IsUninstallFromControlPanel)
					{
						this.backButton.Visibility = Visibility.Visible;
					}
					this.acceptButton.Content = "Uninstall";
					this.acceptButton.Visibility = Visibility.Visible;
				}
				else if (!(this.pageHost.Content is ProgressPage))
				{
					this.backButton.Visibility = Visibility.Visible;

					if (this._currentPageIndex < this._uninstallPages.Count - 1)
					{
						this.nextButton.Visibility = Visibility.Visible;
					}
				}
			}
		}
	}
}
