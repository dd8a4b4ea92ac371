/*
 * Signs a user in and posts comments to a remote server over HTTP form POSTs, and keeps the
 * returned auth string in the app's isolated storage settings under "userAuth". CommHelper loads
 * that saved string when it is constructed. logIn saves the auth_code from a successful reply, and
 * sendComment sends the saved string with each comment. Server replies are JSON parsed into
 * CommentResponse, where code 0 means success. Page callbacks and message boxes are run through
 * Deployment.Current.Dispatcher. NotHelper is an unrelated static counter of outstanding work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Microsoft.Phone.Shell;
using SharpGIS;
using AppStudio.Data;
using System.Windows;
using AppStudio.Services;
using Microsoft.Phone.Tasks;

namespace AppStudio
{
    /// <summary>
    /// Shape of the JSON reply from both the login and the comment requests; both callers treat
    /// code 0 as success and any other code as failure, showing or passing on msg.
    /// </summary>
    [DataContract]
    public class CommentResponse
    {
        [DataMember]
        public string auth_code { get; set; }

        [DataMember]
        public string cid { get; set; }

        [DataMember]
        public int code { get; set; }

        [DataMember]
        public string msg { get; set; }

        public CommentResponse() { }

        /// <summary>
        /// Builds a local failure reply; code -1 makes every caller's code != 0 test take the
        /// failure branch.
        /// </summary>
        public CommentResponse(string error) {
            msg = error;
            code = -1;
        }
    }

    public static class NotHelper
    {
        /// <summary>
        /// Shared by all callers of the static methods below, so each add should be matched by one
        /// deduct.
        /// </summary>
        private static int count = 0;

        public static void add() {
            count++;
        }

        /// <summary>
        /// Returns true only when this decrement lands exactly on zero: after two adds, the first
        /// deduct returns false and the second true; a further deduct makes the count -1 and
        /// returns false.
        /// </summary>
        public static bool deduct() {
            count--;
            if (count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only reports whether the counter is zero; it does not block.
        /// </summary>
        public static bool wait()
        {
            return count == 0;
        }
    }

	public class CommHelper {
	    /// <summary>
	    /// App-wide settings store; the "userAuth" key holds the auth string saved by saveLogin.
	    /// </summary>
	    private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Holds the server's auth code, which starts with the user id followed by "::"; null means
        /// signed out.
        /// </summary>
        private string authString {
            get;
            set;
        }

        private string userID {
            get;
            set;
        }

        /// <summary>
        /// Restores a saved sign-in; without the key, authString and userID stay null and
        /// isLoggedIn returns false.
        /// </summary>
        public CommHelper()
        {
            if (settings.Contains("userAuth"))
            {
                authString = (string) settings["userAuth"];
                userID = parseUserID();
            }
        }

        /// <summary>
        /// Clears the saved key as well as the in-memory copies, so a new CommHelper also starts
        /// signed out.
        /// </summary>
        public void deleteLogin() 
        {
            if (settings.Contains("userAuth"))
            {
                settings.Remove("userAuth");
            }
            authString = null;
            userID = null;
        }

        public bool isLoggedIn()
        {
            return authString != null;
        }

        /// <summary>
        /// Returns at once; the outcome arrives later as page.loginFailure or page.goBack. Both
        /// values are URL-encoded so an "&amp;" or "=" in them cannot split the form fields.
        /// </summary>
        public void logIn(String user, String pw, AuthSetup page)
        {
            user = HttpUtility.UrlEncode(user);
            pw = HttpUtility.UrlEncode(pw);
            GZipWebClient downloader = new GZipWebClient();
            downloader.UploadStringCompleted += (sender, e) =>
                                                {
                                                    if (e.Error != null)
                                                    {
                                                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                                                             {
                                                                 page.loginFailure(null);
                                                                 MessageBox.Show("Невозможно подключиться к NorleLia: " + e.Error.Message, "Ошибка сети", MessageBoxButton.OK);
                                                             });
                                                        return;
                                                    }

                                                    // A null result with no error calls neither page
                                                    // callback.
                                                    if (e.Result != null)
                                                    {
                                                        var ms = new MemoryStream(Encoding.UTF8.GetBytes(e.Result));
                                                        var ser = new DataContractJsonSerializer(typeof (CommentResponse));
                                                        CommentResponse response;
                                                        try
                                                        {
                                                            response = (CommentResponse) ser.ReadObject(ms);
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // A reply that is not the expected JSON is a failed sign-in.
                                                            response = new CommentResponse("Failed processing the server's response");
                                                        }
                                                        // Only a successful reply replaces the saved sign-in.
                                                        if (response.code == 0)
                                                        {
                                                            // Saved before the dispatch, so the new auth string
                                                            // is already stored when page.goBack runs.
                                                            saveLogin(response.auth_code);
                                                        }
                                                        Deployment.Current.Dispatcher.BeginInvoke(
                                                            () =>
                                                                {
                                                                    if (response.code != 0)
                                                                    {
                                                                        page.loginFailure(null);
                                                                        MessageBox.Show(
                                                                            "Ошибка авторизации: " + response.msg +
                                                                            " пожалуйста попробуйте еще раз",
                                                                            "Ошибка аккаунта", MessageBoxButton.OK);
                                                                    }
                                                                    else
                                                                    {
                                                                        page.goBack();
                                                                    }
                                                                });
                                                    }
                                                };
            // Header and encoding must be set before UploadStringAsync starts the request.
            downloader.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            downloader.Encoding = Encoding.UTF8;
            downloader.UploadStringAsync(
                    new Uri("https://norlelia.example/client/login.php"),
                    "POST",
                    "username=" + user + "&password=" + pw
                );
        }

        public bool ownsComment(String userID){
            return this.userID.Equals (userID);
        }

        /// <summary>
        /// Takes the text before the first "::", so "42::abc" gives "42".
        /// </summary>
        private string parseUserID()
        {
            return authString == null ? null : authString.Substring(0, authString.IndexOf("::"));
        }

        /// <summary>
        /// deleteLogin runs first so that settings.Add never meets an existing "userAuth" key.
        /// </summary>
        private void saveLogin(string auth) {
            deleteLogin();
            settings.Add("userAuth", auth);
            authString = auth;
            userID = parseUserID();
        }

        /// <summary>
        /// Sends the comment under the saved auth string; the outcome arrives as page.commentSent
        /// or page.commentFailed. Only the comment text is URL-encoded; pid and repliesTo are
        /// appended as given.
        /// </summary>
        public void sendComment(String pid, String comment, String repliesTo, Section1Detail page)
        {
            String toPost = comment;

            toPost = HttpUtility.UrlEncode(toPost);
            GZipWebClient downloader = new GZipWebClient();
            downloader.UploadStringCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBox.Show("Невозможно подключиться к NorleLia: " + e.Error.Message, "Ошибка сети", MessageBoxButton.OK);
                        });
                    return;
                }

                if (e.Result != null)
                {
                    var ms = new MemoryStream(Encoding.UTF8.GetBytes(e.Result));
                    var ser = new DataContractJsonSerializer(typeof (CommentResponse));
                    
                    try {
                        var response = (CommentResponse) ser.ReadObject(ms);
					
                        toPost = HttpUtility.UrlDecode (toPost);
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // Non-zero code means the server refused the comment; the parsed
                            // response goes to the page either way.
                            if (response.code != 0)
                            {
                                page.commentFailed(response);
                            }
                            else
                            {
                                page.commentSent(response);
                            }
                        });

                    } catch (Exception) {
						// A reply that cannot be parsed becomes a code -1 response so the page
						// takes its failure path.
						var commentResponse = new CommentResponse ("Failed processing the server's response - this may be due to comment not being in plain text, please ensure no emoji are used.");
						Deployment.Current.Dispatcher.BeginInvoke (() => {
			                    page.commentFailed(commentResponse);
			            });
					}
                }
            };
            downloader.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            downloader.Encoding = Encoding.UTF8;

            // With pid "7", comment "hi" and repliesTo "3" the body is "auth_code=<auth
            // string>&pid=7&comment=hi&parent_cid=3"; a null repliesTo leaves off the parent_cid
            // field.
            String dataURL = "auth_code=" + this.authString + "&pid=" + pid + "&comment=" + toPost;

            if (repliesTo != null) {
                dataURL = dataURL + "&parent_cid=" + repliesTo;
            }

            downloader.UploadStringAsync(
                    new Uri("https://norlelia.example/client/add_comment.php"),
                    "POST",
            		dataURL
                );
        }
    }
}
