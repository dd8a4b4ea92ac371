/*
 * Refreshes the app's live tile from a background task. It tries to delete every file in the local
 * "Tiles" folder, loads items from the Equipo data source and downloads the default image of at
 * most five items into that folder. Any image larger than 256 pixels on a side is shrunk, and the
 * resulting ms-appdata URIs go to TileServices to build a cycle tile. DownloadImage names each
 * file through InferFileName, and ResizeImage reopens the file by that same name in the same
 * folder, so the steps depend on that shared folder and file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppStudio.Data;
using AppStudio.Services;
using Windows.ApplicationModel.Background;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Graphics.Imaging;
using System.Threading.Tasks;

namespace AppStudio.BackgroundAgent
{
    public sealed class TileUpdateTask : IBackgroundTask
    {
        /// <summary>
        /// Run is async void, so the deferral is what keeps the background task alive across the
        /// awaits; the task is treated as finished once the deferral is completed.
        /// </summary>
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();
        
            try
            {
                var EquipoViewModel = new EquipoDataSource();
                await UpdateTiles(EquipoViewModel);
            }
            catch (Exception)
            {
                // A failed refresh leaves the tile as it was; the deferral is completed all the same.
            }
        
            deferral.Complete();
        }

        private async Task UpdateTiles<T>(IDataSource<T> dataSource) where T: BindableSchemaBase
        {
            var localFolder = ApplicationData.Current.LocalFolder;
            var tilesFolder = await localFolder.CreateFolderAsync("Tiles", CreationCollisionOption.OpenIfExists);
            var files = await tilesFolder.GetFilesAsync();
            // A failed delete is swallowed, so one file that cannot be removed does not stop the
            // others or the refresh.
            foreach(var file in files)
            {
                try
                {
                    await file.DeleteAsync();
                }
                catch { }
            }
        
            var urls = await GetTileImages(dataSource);
            // With no images, CreateCycleTile is not called at all, even though the folder has
            // already been emptied.
            if (urls.Length > 0)
            {
                TileServices.CreateCycleTile(urls);
            }
        }
        
        private async Task<string[]> GetTileImages<T>(IDataSource<T> dataSource) where T: BindableSchemaBase
        {
            var items = await dataSource.LoadData();
            var imageNames = new List<string>();
            
            // Take(5) limits how many items are tried, not how many succeed. Items whose URL
            // yields no file are skipped, so fewer than five images can come back.
            foreach(var item in items.Take(5))
            {
                // A null name means the URL was not absolute or its path had no usable last
                // segment.
                var imageName = await DownloadImage(item.DefaultImageUrl);
                if (imageName != null)
                {
                    await ResizeImage(imageName);
                    imageNames.Add(string.Format("ms-appdata:///Local/Tiles/{0}", imageName));
                }
                
                if (imageNames.Count >= 5) break;
            }
            
            return imageNames.ToArray();
        }

        private async Task<string> DownloadImage(string imageUrl)
        {
            Uri imageUri;
            
            if(Uri.TryCreate(imageUrl, UriKind.Absolute, out imageUri))
            {                
                var imageName = InferFileName(imageUrl);
                if(imageName != null)
                {
                    var localFolder = ApplicationData.Current.LocalFolder;
                    var tilesFolder = await localFolder.CreateFolderAsync("Tiles", CreationCollisionOption.OpenIfExists);
                    // ReplaceExisting means two items with the same inferred name overwrite each
                    // other, and the list then holds that URI twice.
                    var destinationFile = await tilesFolder.CreateFileAsync(imageName, CreationCollisionOption.ReplaceExisting);
                
                    var downloader = new Windows.Networking.BackgroundTransfer.BackgroundDownloader();
                    var download = downloader.CreateDownload(imageUri, destinationFile);
                    await download.StartAsync();
                    // The bare file name is returned because ResizeImage looks the file up by it
                    // and GetTileImages builds the ms-appdata URI from it.
                    return destinationFile.Name;
                }
            }
            
            return null;
        }
        
         private string InferFileName(string url)
         {
            if (!string.IsNullOrEmpty(url))
            {
                Uri uri = null;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    string localPath = uri.LocalPath;
                    // This rejects a path that ends in "/", whose last segment is empty. A path
                    // such as "/img/a.jpg" passes.
                    if (localPath.LastIndexOf('/') < (localPath.Length - 1))
                    {
                        // Get last segment of url as the file name
                        string fileName = localPath.Substring(localPath.LastIndexOf('/') + 1);

                        // If there is no extension then assume it is .png
                        if (Path.GetExtension(fileName).Length <= 1)
                        {
                            return Path.GetFileName(fileName) + ".png";
                        }
                        else
                        {
                            return fileName;
                        }
                    }
                }
            }
            return null;
         }
        
        private async Task ResizeImage(string imageName)
        {
            PixelDataProvider pixelData = null;
            var scale = 1.0;
            uint originalWidth = 0;
            uint originalHeight = 0;

            var localFolder = ApplicationData.Current.LocalFolder;
            var tilesFolder = await localFolder.CreateFolderAsync("Tiles", CreationCollisionOption.OpenIfExists);
            var sourceFile = await tilesFolder.GetFileAsync(imageName);

            using(var stream = await sourceFile.OpenAsync(FileAccessMode.Read))            
            {
                var decoder = await BitmapDecoder.CreateAsync(stream);
                originalWidth = decoder.PixelWidth;
                originalHeight = decoder.PixelHeight;

                // Images of at most 256 pixels on both sides leave pixelData null, so the
                // downloaded file is kept as is.
                if (originalWidth > 256 || originalHeight > 256)
                {
                    // The longer side sets the scale. For 1024x512 the scale is 4, giving 256x128.
                    // For 300x600 the scale is 600/256 = 2.34375, giving 128x256.
                    scale = (double)originalWidth / 256;
                    if (originalHeight > originalWidth)
                        scale = (double)originalHeight / 256;

                    var transform = new BitmapTransform()
                    {
                        ScaledWidth = (uint)(Math.Floor(originalWidth / scale)),
                        ScaledHeight = (uint)(Math.Floor(originalHeight / scale)),
                        InterpolationMode = BitmapInterpolationMode.Cubic
                    };

                    pixelData = await decoder.GetPixelDataAsync(BitmapPixelFormat.Rgba8,
                        BitmapAlphaMode.Ignore,
                        transform,
                        ExifOrientationMode.RespectExifOrientation,
                        ColorManagementMode.DoNotColorManage);
                }
            }

            if (pixelData != null)
            {
                // The file is replaced only after the reading stream is disposed, so the decoder
                // no longer holds it open.
                var destinationFile = await tilesFolder.CreateFileAsync(imageName, CreationCollisionOption.ReplaceExisting);
                using (var stream = await destinationFile.OpenAsync(FileAccessMode.ReadWrite))
                {
                    // The pixels are written as JPEG under the original name even when that name
                    // ends in .png. The size is recomputed with the same formula as the transform,
                    // so it matches the pixel buffer.
                    var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.JpegEncoderId, stream);
                    encoder.SetPixelData(BitmapPixelFormat.Rgba8, BitmapAlphaMode.Ignore,
                        (uint)Math.Floor(originalWidth / scale), (uint)Math.Floor(originalHeight / scale), 96.0, 96.0,
                        pixelData.DetachPixelData());
                    await encoder.FlushAsync();
                }
            }
        }
    }
}
