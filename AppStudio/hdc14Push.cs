/*
 * Gets a push channel for the app, registers its URI with the mobile service client held by App,
 * then calls the service's notifyAllUsers API with the message as a toast field; registration runs
 * before the broadcast.
 */
using System;
using Windows.Networking.PushNotifications;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;

namespace AppStudio
{
    class hdc14Push
    {
        public static async void UploadChannel(string msg)
        {
            // Request a push notification channel.
            PushNotificationChannel channel
                = await PushNotificationChannelManager
                .CreatePushNotificationChannelForApplicationAsync();
            // Channel creation is outside this try, so only registration and the API call go to
            // HandleRegisterException.
            try
            {
                // Register for notifications using the new channel
                await App.hdc14Client.GetPush().RegisterNativeAsync(channel.Uri);
                // push notification to all users
                await App.hdc14Client.InvokeApiAsync("notifyAllUsers", new JObject(new JProperty("toast", msg)));
            }
            catch (Exception ex)
            {
                HandleRegisterException(ex);
            }
        }

        private static void HandleRegisterException(Exception exception)
        {
        }
    }
}
