/*
 * Builds Live Tile images and applies them to a ShellTile. updateTile downloads an image on a
 * BackgroundWorker, decodes it on the UI dispatcher, then calls updateTileWithStream. That method
 * fills up to four user controls (front, rear, wide front, wide rear), renders each to a fixed
 * file in isolated storage through renderJpeg, and hands the resulting isostore URIs to renderTile
 * for a FlipTileData update. Because the file paths are fixed, every render overwrites the
 * previous images. StaticTile instead resets the first active tile to bundled asset images, and
 * the "prefCount" setting controls whether a count appears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;
using System.Windows;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace AppStudio
{
    public static class TileRenderer
    {

        /// <summary>
        /// The scheme prefix is joined to the paths below to build absolute URIs.
        /// /Shared/ShellContent is the isolated-storage folder the phone shell can read tile images
        /// from.
        /// </summary>
        const string localFolder = "isostore:";
        const string Ffilename = "/Shared/ShellContent/frontTile.jpg";
        const string Rfilename = "/Shared/ShellContent/rearTile.jpg";

        const string Wfilename = "/Shared/ShellContent/wideTile.jpg";

        const string WRfilename = "/Shared/ShellContent/widebackTile.jpg";

        static IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();

        static IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        static Action ac;

        /// <summary>
        /// Returns "" when the "prefCount" key exists or count is zero or less. Otherwise it
        /// returns the number, capped at two characters. For example, 5 gives "5", 12 gives "9+",
        /// and 0 gives "".
        /// </summary>
        private static string getCountString(int count)
        {
            string countString = "";

            if (!settings.Contains("prefCount"))
            {
                if (count > 0)
                {
                    countString = count.ToString();

                    if (count > 9)
                        countString = "9+";
                }
            }

            return countString;
        }

        /// <summary>
        /// Does nothing for a null tile. All text fields are set empty, so only the images and the
        /// numeric Count appear, and the front image doubles as the small-size background.
        /// </summary>
        private static void renderTile(ShellTile tileToFind, Uri frontImage, Uri wideImage, Uri smallImage, string backContent, Uri backImage, Uri backWideImage, int count)
        {

            if (tileToFind != null)
            {

                Debug.WriteLine("WP8 tile render");
                FlipTileData updatedTileData = new FlipTileData
                {
                    Title = "",
                    BackTitle = "",
                    BackContent = "",
                    WideBackContent = "",
                    Count = count,
                    SmallBackgroundImage = frontImage,
                    BackgroundImage = frontImage,
                    BackBackgroundImage = backImage,
                    WideBackgroundImage = wideImage,
                    WideBackBackgroundImage = backWideImage
                };

                try
                {
                    // Update failures are logged and swallowed, so callers get no signal that the
                    // tile stayed unchanged.
                    tileToFind.Update(updatedTileData);
                }
                catch (Exception ex)
                {
                    AppLogs.WriteError("renderTile", ex);
                }

            }
        }

        /// <summary>
        /// Runs on the UI dispatcher and takes the first entry of ActiveTiles, which is the
        /// application's primary tile. Setting Count to 0 hides the badge.
        /// </summary>
        public static void StaticTile()
        {
            Debug.WriteLine("Static tile called");

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                ShellTile shellTile = ShellTile.ActiveTiles.FirstOrDefault();

                Uri imgsmallRear = new Uri("/Assets/Tiles/SmallIcon.png", UriKind.Relative);

                Uri imgRear = new Uri("/Assets/Tiles/IconImage.png", UriKind.Relative);

                Uri imgWBack = new Uri("/Assets/Tiles/DoubleTile.png", UriKind.Relative);

                FlipTileData staticTile = new FlipTileData();
                staticTile.Title = string.Empty;
                staticTile.BackContent = string.Empty;
                staticTile.WideBackContent = string.Empty;

                staticTile.BackTitle = "Phone-Club";
                staticTile.Count = 0;

                staticTile.SmallBackgroundImage = imgsmallRear;
                staticTile.BackgroundImage = imgRear;
                staticTile.BackBackgroundImage = imgRear;

                staticTile.WideBackgroundImage = imgWBack;
                staticTile.WideBackBackgroundImage = imgWBack;



                //set static tile
                shellTile.Update(staticTile);


            });

        }

        /// <summary>
        /// The worker only starts an asynchronous download of wideImage. The tile work happens
        /// later in OpenReadCompleted, on the dispatcher, and always passes wide as true with no
        /// alternate rear URI.
        /// </summary>
        public static void updateTile(ShellTile tileToFind, int count, List<string> headlines, Uri backImage, Uri wideImage)
        {
            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += delegate (object obj, DoWorkEventArgs e)
            {
                try
                {
                    WebClient wc = new WebClient();
                    Stream result = null;
                    BitmapImage bitmapImage = null;
                    //WEB REQUEST
                    wc.OpenReadCompleted += delegate (object imgSender, OpenReadCompletedEventArgs imgE)
                       {

                           // On a download error, result stays null, and the tile is still updated
                           // below with a null bitmap.
                           if (imgE.Error == null)
                           {
                               result = imgE.Result;
                           }

                           //do CALLBACK action
                           Deployment.Current.Dispatcher.BeginInvoke(() =>
                           {

                               // BitmapImage is created on the UI thread here because it is a
                               // dispatcher-bound object.
                               if (result != null)
                               {
                                   try
                                   {

                                       bitmapImage = new BitmapImage();
                                       bitmapImage.SetSource(result);
                                   }
                                   catch(Exception ex)
                                   {
                                       AppLogs.WriteError("updateTile bitmapImage", ex);
                                   }
                                   // The stream is closed whether or not decoding succeeded.
                                   result.Close();
                               }

                               updateTileWithStream(tileToFind, headlines, bitmapImage, null, count, true, null);

                           });

                       };
                    wc.OpenReadAsync(wideImage);
                }
                catch (Exception ex)
                {
                    // Only catches exceptions thrown while setting up the request. Exceptions
                    // inside the completion callbacks are not caught here.
                    AppLogs.WriteError("updateTile", ex);
                }


            };

            //async method
            worker.RunWorkerAsync();


        }

        /// <summary>
        /// Renders the controls to files first and updates the tile only if every required file is
        /// in place. headlines must contain at least one item, because headlines[0] is read
        /// unconditionally.
        /// </summary>
        public static void updateTileWithStream(ShellTile tileToFind, List<string> headlines, BitmapImage image, Color? color, int count, bool wide, Uri altRearUri)
        {

            string countString = getCountString(count);

            // With "prefCount" present, both the text count (via getCountString) and the numeric
            // badge are zeroed. Without it, the raw count reaches FlipTileData uncapped.
            if (!settings.Contains("prefCount"))
                count = 0;

            rearTileControl tileRearControl = null;

            doubleTileControl wTileFrontControl = null;

            doubleTileRearControl wTileRearControl = null;

            newTileControl tileNormal = new newTileControl
            {
                Count = countString
            };

            // The rear control is built when there is an image, or when no alternate rear URI is
            // given. With a null image and altRearUri set, rendering it is skipped and the
            // alternate URI is used instead.
            if (image != null || altRearUri == null)
            {
                tileRearControl = new rearTileControl(image)
                {
                    Headline = headlines[0]
                };
            }


            if (wide)
            {

                wTileFrontControl = new doubleTileControl(image)
                {
                    Count = countString,
                    Headline = headlines[0]
                };

                //create WIDE TILE REAR
                List<string> list = new List<string>();
                // The first headline already appears on the wide front, so the wide rear gets the
                // rest. For example, ["A","B","C"] gives ["B","C"].
                int position = 0;

                foreach (string item in headlines)
                {
                    position++;
                    if (position == 1)
                        continue;

                    list.Add(item);
                }


                wTileRearControl = new doubleTileRearControl
                {
                    Headlines = list,
                };
            }

            GC.Collect();

            // Renders in order: front, rear, wide front, then wide rear. A false result at any
            // step stops the update, leaving the tile with its previous images even though earlier
            // files may already be overwritten.
            if (tileNormal.renderJpeg(Ffilename, 336, 336))
            {

                if (tileRearControl == null || tileRearControl.renderJpeg(Rfilename, 336, 336))
                {

                    if (wide && wTileFrontControl != null && wTileRearControl != null)
                    {
                        if (!wTileFrontControl.renderJpeg(Wfilename, 691, 336) || !wTileRearControl.renderJpeg(WRfilename, 691, 336))
                        {
                            return;
                        }
                    }


                    Uri imgsmallRear = null;
                    Uri imgRear = null;
                    Uri imgWideFront = null;
                    Uri imgWideBack = null;

                    // imgRear holds the front image URI, and imgsmallRear holds the rear image
                    // URI; renderTile receives them in that order.
                    if (iso.FileExists(Ffilename))
                        imgRear = new Uri(localFolder + Ffilename, UriKind.Absolute);

                    if (tileRearControl != null)
                        if (iso.FileExists(Rfilename))
                            imgsmallRear = new Uri(localFolder + Rfilename, UriKind.Absolute);

                    //setup wide tile images
                    if (wide)
                        if (iso.FileExists(Wfilename))
                            imgWideFront = new Uri(localFolder + Wfilename, UriKind.Absolute);
                    if (wide)
                        if (iso.FileExists(WRfilename))
                            imgWideBack = new Uri(localFolder + WRfilename, UriKind.Absolute);


                    // Falls back to the caller's alternate URI when no rear image was rendered.
                    if (imgsmallRear == null)
                        imgsmallRear = altRearUri;

                    // The empty branch means no tile update happens when the front image, the rear
                    // image, or (for wide tiles) either wide image is missing.
                    if (imgRear == null || imgsmallRear == null || (wide && (imgWideFront == null || imgWideBack == null)) || (!wide && (imgWideFront != null || imgWideBack != null)))
                    {

                    }
                    else
                        renderTile(tileToFind, imgRear, imgWideFront, imgRear, headlines[0], imgsmallRear, imgWideBack, count);
                }
            }



        }

    }
}
