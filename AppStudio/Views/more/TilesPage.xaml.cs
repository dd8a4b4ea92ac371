/*
 * Settings page for the live tile and push switches. Each option is stored in
 * IsolatedStorageSettings under "SetTile" or "SetPush", and the key being present means on. The
 * constructor finds the switches and attaches label handlers. TilesSetupUI then shows the stored
 * flags and the periodic "MainTile" task's state. toggle keeps the flag named by a switch's Tag
 * and redraws or resets the tile. The Checked/Unchecked handlers only change the label text.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;


namespace AppStudio
{
    public partial class TilesPage : PhoneApplicationPage
    {
        /// <summary>
        /// Static; each construction points these at the application's settings and isolated store.
        /// </summary>
        static IsolatedStorageSettings settings;
        static IsolatedStorageFile iso;

        internal ToggleSwitch switchTile;
        internal ToggleSwitch switchPush;
        internal StackPanel infoTile;
        internal TextBlock TextLastRun;
        internal TextBlock TextNewsEnabled;
        internal TextBlock TextLastExit;


        public TilesPage()
        {
            InitializeComponent();
            settings = IsolatedStorageSettings.ApplicationSettings;
            iso = IsolatedStorageFile.GetUserStoreForApplication();

            // The label handlers are attached before TilesSetupUI sets IsChecked, so restoring a
            // stored flag also fires them.
            switchTile = (ToggleSwitch)FindName("SwitchTile");
            switchTile.Checked += new EventHandler<RoutedEventArgs>(toggleTile_Checked);
            switchTile.Unchecked += new EventHandler<RoutedEventArgs>(toggleTile_Unchecked);

            switchPush = (ToggleSwitch)FindName("SwitchPush");
            switchPush.Checked += new EventHandler<RoutedEventArgs>(togglePush_Checked);
            switchPush.Unchecked += new EventHandler<RoutedEventArgs>(togglePush_Unchecked);

            infoTile = (StackPanel)FindName("TileInfo");
            TextLastRun = (TextBlock)FindName("LastRunText");
            TextLastExit = (TextBlock)FindName("LasExitText");
            TextNewsEnabled = (TextBlock)FindName("NewsEnabledText");

            TilesSetupUI();
        }

        // Информация о состоянии периодической задачи плитки
        private void displayTileInfo()
        {
            // With no "MainTile" task registered, nothing here is updated and the text blocks keep
            // their XAML values.
            var task = ScheduledActionService.Find("MainTile") as PeriodicTask;
            if (task != null)
            {
                // Exit text priority: a stored "tileNetError" flag, then App.lastExit, then the
                // task's own LastExitReason.
                if (settings.Contains("tileNetError"))
                {
                    TextLastExit.Text = "Network error";
                }
                else if (App.lastExit == null)
                {
                    TextLastExit.Text = task.LastExitReason.ToString();
                }
                else
                {
                    TextLastExit.Text = App.lastExit;
                }
                // App.lastRun wins when set; otherwise the task's last scheduled time is shown as
                // a short time.
                if (App.lastRun == null)
                {
                    TextLastRun.Text = task.LastScheduledTime.ToShortTimeString();
                } else {
                    TextLastRun.Text = App.lastRun;
                }


                if (!task.IsScheduled)
                {
                    TextNewsEnabled.Text = "отключено";
                }
                else
                {
                    TextNewsEnabled.Text = "запланировано";
                }
            }
        }

        // Отображение состояния сохраненных настроек
        private void TilesSetupUI()
        {

            // Only the key's presence counts, not its stored value, which is why toggle removes
            // the key when a switch turns off.
            if (!settings.Contains("SetTile"))
            {
                switchTile.Content = "Выключены";
            }
            else
            {
                switchTile.Content = "Включены";
                switchTile.IsChecked = true;
            }

            if (!settings.Contains("SetPush"))
            {
                switchPush.Content = "Выключены";
            }
            else
            {
                switchPush.Content = "Включены";
                switchPush.IsChecked = true;
            }

            displayTileInfo();
        }

        // Обработка состояний разных элементов
        private void toggle(object sender, RoutedEventArgs e)
        {
            ToggleSwitch tswitch = (ToggleSwitch)sender;
            String tagname = tswitch.Tag.ToString();

            // Remove, then add only when checked, so the key exists exactly while the switch is
            // on. Convert.ToInt32 maps true to 1, and false or a null IsChecked to 0.
            if (settings.Contains(tagname))
            {
                settings.Remove(tagname);
            }
            if (Convert.ToInt32(tswitch.IsChecked) == 1)
            {
                settings.Add(tagname, true);
            }


            // Turning the tile off draws the static tile. Turning it on sets the background and,
            // when Section1 has posts, refreshes the tile from the first post's image.
            if (tagname.Equals("SetTile"))
            {
                if (Convert.ToInt32(tswitch.IsChecked) == 0)
                {

                    TileRenderer.StaticTile();

                }
                else
                {
                    App.setMainTileBackground();
                    // The tile is redrawn only once Section1 has posts, since it reads First().
                    if (MainPage.MainViewModels != null && MainPage.MainViewModels.Section1Model.Items != null && MainPage.MainViewModels.Section1Model.Items.Count > 0)
                    {
                        App.clearTileCount("News", MainPage.MainViewModels.Section1Model.Items, MainPage.MainViewModels.Section1Model.Items.First().ImageUrl, true);
                    }
                }
            } else if (tagname.Equals("SetPush"))
            {
                    // Turning push on also sets the tile background; turning it off changes
                    // nothing here.
                    if (Convert.ToInt32(tswitch.IsChecked) == 1)
                    {
                        App.setMainTileBackground();
                    }
            }

            // Once both keys are absent, for example when the tile is switched off while push is
            // already off, the background is reset.
            if (!settings.Contains("SetTile") && !settings.Contains("SetPush"))
            {
                App.resetMainTileBackground();

            }
        }

        /// <summary>
        /// Label only; the stored flag is changed in toggle.
        /// </summary>
        private void toggleTile_Unchecked(object sender, RoutedEventArgs e)
        {
            switchTile.Content = "Выключены";
        }

        private void toggleTile_Checked(object sender, RoutedEventArgs e)
        {
            switchTile.Content = "Включены";
        }

        private void togglePush_Unchecked(object sender, RoutedEventArgs e)
        {
            switchPush.Content = "Выключены";
        }

        private void togglePush_Checked(object sender, RoutedEventArgs e)
        {
            switchPush.Content = "Включены";
        }


    }
}
