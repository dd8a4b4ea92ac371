/*
 * A scheduled background agent fetches a news feed and finds items newer than the stored
 * "LastPid". It then updates the first active tile with up to five headlines and an image, caches
 * the feed, and can show toasts for the new items. NotHelper's static counter tracks pending work:
 * work is added before it starts and released when it ends, and whichever release brings the count
 * to zero calls NotifyComplete. Settings keys switch tile and toast output on or off and record
 * the last toast and the network error flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using Microsoft.Phone.Scheduler;
using System.Threading.Tasks;
using AppStudio;
using Microsoft.Phone.Shell;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Media.Imaging;
using System.Net.NetworkInformation;
using AppStudio.Data;
using System.Collections.ObjectModel;
using System.Windows.Media;
namespace ScheduledAgent
{
public static class NotHelper
{
	/// <summary>
	/// MainTile's callbacks share this counter, and MainTile also subtracts from it directly.
	/// </summary>
	public static int count = 0;
	static public void add()
	{
		count++;
	}
	/// <summary>
	/// Returns true only when this decrement lands exactly on zero, so a count that goes negative
	/// never completes the agent.
	/// </summary>
	static public bool deduct()
	{
		count--;
		if (count == 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	static public bool wait()
	{
		if (count == 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	static public int Count()
	{
		return count;
	}
}
public class ScheduledAgent : Microsoft.Phone.Scheduler.ScheduledTaskAgent
{
	static IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
	static IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
	/// <summary>
	/// Slot count for 3 new items with the tile on: 1 here, plus 3 items, plus 1 for the image,
	/// gives 5. The toasts release 3, leaving 2, the final release leaves 1, and the image callback
	/// reaches 0 and completes.
	/// </summary>
	private void MainTile()
	{
		NotHelper.add();
		var shellTile = ShellTile.ActiveTiles.FirstOrDefault();
		// With no stored LastPid nothing is fetched, and the release below balances the add above.
		if (settings.Contains("LastPid"))
		{
			string item = (string)settings["LastPid"];
			var taskCompletionSrc = new TaskCompletionSource<string>();
			WebClient wc = new WebClient();
			wc.DownloadStringCompleted += (s, e) =>
			{
				if (e.Error != null) taskCompletionSrc.TrySetException(e.Error);
				else if (e.Cancelled) taskCompletionSrc.TrySetCanceled();
				else taskCompletionSrc.TrySetResult(e.Result);
				if (e.Error == null)
				{
					String html = null;
					if (taskCompletionSrc.Task != null)
					{
						// The source was completed just above, so Result does not block here.
						html = taskCompletionSrc.Task.Result;
					}
					BaseRssReader rss = (html != null) ? new RssReader() : null;
					ObservableCollection<RssSchema> items = rss.LoadFeed(html);
					var allItems = new ObservableCollection<RssSchema>();
					int newCount = 0;
					bool newItems = false;
					string tileimage = null;
					List<string> strs = new List<string> { };
					bool lastPidSeen = false;
					// Items before the first one whose PId matches LastPid count as new, and
					// titles come from the first five items. Example: if the third item matches,
					// items 1–2 are new and the loop breaks at item 5. If nothing matches, every
					// item is new.
					foreach (RssSchema rssc in items)
					{
						var newItem = new RssSchema();
						if (strs.Count == 0)
						{
							tileimage = rssc.ImageUrl;
						}
						if (strs.Count < 5)
						{
							strs.Add(rssc.Title.Trim());
						}
						if (!item.Equals(rssc.PId) && lastPidSeen == false)
						{
							NotHelper.add();
							newItem.PId = rssc.PId;
							newItem.ImageUrl = rssc.ImageUrl;
							newItem.Title = rssc.Title;
							newItem.Id = rssc.Id;
							allItems.Add(newItem);
							newCount++;
							newItems = true;
						}
						else
						{
							lastPidSeen = true;
							if (strs.Count >= 5)
							{
								break;
							}
						}
					}
					if (shellTile != null && newCount != 0)
					{
						// Only the presence of SetTile is checked, not its value.
						if (settings.Contains("SetTile"))
						{
							Uri uri = new Uri("/Assets/Tiles/empty.png", UriKind.Relative);
							if (!String.IsNullOrEmpty(tileimage) && tileimage != "http://news.example/")
							{
								uri = new Uri(tileimage, UriKind.Absolute);
							}
							// This slot keeps the agent alive until the tile image has been
							// downloaded and rendered on the dispatcher.
							NotHelper.add();
							try
							{
								WebClient imgClient = new WebClient();
								Color? averageColor = null;
								bool readTransparentPixels = true;
								Stream result = null;
								BitmapImage bitmapImage = null;
								imgClient.OpenReadCompleted += (imgSender, imgE) =>
								{
									if (imgE.Error == null)
									{
										result = imgE.Result;
									}
									// If the download failed, bitmapImage stays null and the tile
									// is rendered without it.
									Deployment.Current.Dispatcher.BeginInvoke(() =>
									{
										if (result != null)
										{
											try
											{
												bitmapImage = new BitmapImage();
												bitmapImage.SetSource(result);
											}
											catch (Exception)
											{

											}
											result.Dispose();
										}
										TileRenderer.updateTileWithStream(shellTile, strs, bitmapImage, averageColor, newCount, readTransparentPixels, null);
										if (NotHelper.deduct())
										{
											this.NotifyComplete();
										}
									});
								};
								imgClient.OpenReadAsync(uri);
							}
							catch (Exception)
							{
								// If starting the download throws, the image slot is released
								// here.
								if (NotHelper.deduct())
								{
									this.NotifyComplete();
								}
							}
						}
						else
						{
							Deployment.Current.Dispatcher.BeginInvoke(() =>
							{
								return;
							});
						}
					}
					// The whole feed is cached, not just the new items.
					AppCache.AddItems("maincache", items);
					// Toasts go out oldest-first, so the newest item's PId is the last LastPid
					// that toastMessage writes.
					allItems = new ObservableCollection<RssSchema>(allItems.Reverse());
					if (settings.Contains("SetPush") && newItems && strs.Any())
					{
						foreach (RssSchema r in allItems)
						{
							toastMessage(r.Title, r.PId, r.ImageUrl, r.Id);
							// Releases the item's slot whether or not a toast was shown.
							NotHelper.deduct();
						}
						// Releases the slot taken at the start of MainTile.
						if (NotHelper.deduct())
						{
							AppLogs.WriteInfo("ToastItems", "Complete "+allItems.Count);
							this.NotifyComplete();
						}
					}
					else
					{
						// No toast is shown, so the new articles' slots are released here.
						NotHelper.count -= allItems.Count;
						if (NotHelper.deduct())
						{
							AppLogs.WriteInfo("ToastItems", "No Toast");
							this.NotifyComplete();
						}
					}
				}
				else
				{
					AppStudio.AppLogs.WriteInfo("Task No Inet", NotHelper.count.ToString());
					// OnInvoke removes this key before each run, so this Add does not meet an
					// existing key.
					settings.Add("tileNetError", true);
					settings.Save();
					this.NotifyComplete();
				}
			};

			wc.DownloadStringAsync(
				new Uri("http://news.example/client/get_all.php", UriKind.Absolute));
		}
		else
		{
			if (NotHelper.deduct())
			{
				this.NotifyComplete();
			}
		}
	}

	/// <summary>
	/// Skips the toast if the headline repeats the last one shown; otherwise it stores the headline
	/// and PId and shows a toast that opens the detail page for that PId.
	/// </summary>
	private void toastMessage(string headline, string pid, string imageUrl, string itemid)
	{
		if (settings.Contains("LastPush"))
		{
			if (headline.Equals((string)settings["LastPush"]))
			{
				// A repeated headline shows no toast; the caller releases its slot.
				return;
			}
			else
			{
				// IsolatedStorageSettings.Add throws on an existing key, so old values are removed
				// before being re-added.
				settings.Remove("LastPush");
			}
		}
		settings.Add("LastPush", headline);
		if (settings.Contains("LastPush"))
		{
			settings.Remove("LastPid");
		}
		settings.Add("LastPid", pid);
		ShellToast toast = new ShellToast();
		toast.Title = "NewsFeed: ";
		toast.Content = headline;
		toast.NavigationUri = new Uri("/Views/Section1Detail.xaml?ItemId=" + pid, UriKind.Relative);
		toast.Show();
		settings.Save();
	}

	protected override void OnInvoke(ScheduledTask task)
	{
		if (Debugger.IsAttached)
		{
			// While a debugger is attached, the agent schedules itself to run again after 40
			// seconds.
			ScheduledActionService.LaunchForTest("MainTile", TimeSpan.FromSeconds(40));
		}
		if (task.Name.Equals("MainTile"))
		{
			if (settings.Contains("tileNetError")) { settings.Remove("tileNetError"); }
			MainTile();
		}
	}
}
}
