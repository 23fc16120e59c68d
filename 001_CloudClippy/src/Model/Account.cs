/*
 * Holds one user's session with the clip server and keeps local copies of its text and file
 * elements, the newest notifications and the account info. Every request URL is the server URL
 * plus a resource name, so GetConnection must have set that URL first; Connect and
 * RequestNewLongId both do this. Most requests post the credentials and long ID, screen the reply
 * with LoginErrorHandling and then deserialize XML. CheckNotificationList polls notifications,
 * reloads the element lists and raises events so a view can update; it uses the kept replies of
 * the latest post and delete so the client's own changes are not announced back to it. Uploads run
 * on the thread pool and report completion on the WPF dispatcher, while downloads block by polling
 * a flag set from the WebClient callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using CloudClippy.Utils;
using AlbeLix.Internet;
using System.Windows;
using System.Threading;

namespace CloudClippy.Model {

  class Account {
    #region Events
    /// <summary>
    /// Raised on the UI dispatcher after PostTextAsync or PostFileAsync ends; the argument is the
    /// exception the upload threw, or null on success.
    /// </summary>
    public event Action<Exception> UploadRequestCompleted;

    /// <summary>
    /// Raised by CheckNotificationList for a notification to be shown; it is invoked without a null
    /// check, so a handler must be attached before polling.
    /// </summary>
    public event Action<Notification> notificationArrived;

    /// <summary>
    /// Raised by UpdateElementsAndNotifyView once both element collections are reloaded; also
    /// invoked without a null check, so it needs a subscriber.
    /// </summary>
    public event Action collectionChanged;

    /// <summary>
    /// Reports byte progress for uploads and downloads; for uploads the total is the size of the
    /// whole multipart body, not just the file.
    /// </summary>
    public event EventHandler<TransferDataStatusEventArgs> transferDataStatusChanged;
    #endregion

    #region Fields and Members
    /// <summary>
    /// Replaced with a new instance on each GetTextElements call, so anyone holding the old
    /// collection must re-read the property, for example when collectionChanged fires.
    /// </summary>
    private ObservableCollection<TextElement> textElements;
    public ObservableCollection<TextElement> TextElements {
      get { return textElements; }
      set { textElements = value; }
    }

    private ObservableCollection<FileElement> fileElements;
    public ObservableCollection<FileElement> FileElements {
      get { return fileElements; }
      set { fileElements = value; }
    }

    /// <summary>
    /// Filled by UpdateNotificationList; CheckNotificationList looks only at index 0, which it
    /// treats as the newest notification.
    /// </summary>
    private ObservableCollection<Notification> notificationList;

    /// <summary>
    /// Id of the last notification already handled; null until the first CheckNotificationList,
    /// which seeds it so older notifications are not announced.
    /// </summary>
    private string lastNotificationId;

    /// <summary>
    /// Raw server reply to the latest post, written on a pool thread and read while polling, hence
    /// volatile; CheckNotificationList searches it for a notification's PrivateId to skip
    /// self-posted items.
    /// </summary>
    private volatile string lastlyPostedElementResult;

    /// <summary>
    /// Raw reply to the latest delete; CheckNotificationList searches it for a notification's Id to
    /// skip echoes of this client's own deletes.
    /// </summary>
    private volatile string lastlyDeletedElementResult;
    
    private string username;

    private string password;

    private string cloudClippyId;
    public string CloudClippyID {
      get { return cloudClippyId; }
      set { cloudClippyId = value; }
    }

    /// <summary>
    /// Set by AbortUpload from another thread and checked after each chunk in PostFile, which
    /// clears it when it starts.
    /// </summary>
    private bool isAborting = false;

    /// <summary>
    /// True while a download runs; DownloadFile waits until the completion callback clears it.
    /// </summary>
    private bool isTransfering = false;

    /// <summary>
    /// Makes sure lastNotificationId is seeded only once, from the first notification list that is
    /// fetched.
    /// </summary>
    private bool latestNotificationReadOut = false;

    /// <summary>
    /// Hands the error from the WebClient completion callback to the waiting DownloadFile, which
    /// rethrows it.
    /// </summary>
    private Exception downloadException;

    private AccountInfo accountInfo;
    /// <summary>
    /// This property is just readonly. Use the UpdateAccountInfo() function to update this AccountInfo.
    /// </summary>
    public AccountInfo AccountInfo {
      get { return accountInfo; }
    }

    #endregion

    /// <summary>
    /// Starts with empty collections and no credentials, so lookups never meet a null collection.
    /// </summary>
    public Account() {
      this.ClearConnection();     
    }

    public void SetAccount(string username, string password) {
      this.username = username;
      this.password = password;
    }

    /// <summary>
    /// Sets only the long ID; the username and password keep their previous values.
    /// </summary>
    public void SetAccount(string longId) {
      this.cloudClippyId = longId;
    }

    /// <summary>
    /// Gets the server connection, posts the login parameters with the client version and language
    /// flag, and throws on any error reply; on success it loads AccountInfo. It returns true or
    /// throws, never false.
    /// </summary>
    public bool Connect(bool sendFULLKey) {
      ServerConnection.Instance.GetConnection();

      String url = GetConnectionString("account.php?");

      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("longId", cloudClippyId);
      parameters.Add("username", username);
      parameters.Add("password", password);
      parameters.Add("clientVersion", C.VersionFloat.ToString());
      parameters.Add("isGerman", C.L.IsGerman().ToString());
      // The key parameter is sent only when the caller asks for it.
      if (sendFULLKey){
        parameters.Add("key", "FULL_SERVER_KEY_PLACEHOLDER");
      }      
      string result = null;
      result = RestfulHelper.ExecutePostRequest(new Uri(url), parameters);

      // The reply is checked first, so AccountInfo is requested only after the server has accepted
      // the login.
      this.LoginErrorHandling(result);
      this.UpdateAccountInfo();
      return true;
    }

    /// <summary>
    /// Opens the registration page in a browser; the email is URL-encoded, but the long ID is
    /// inserted as it is.
    /// </summary>
    public void OpenRegisterUrl(string email) {
      InternetTools.OpenURL(GetConnectionString(string.Format("register.php?email={0}&longId={1}", WebUtility.UrlEncode(email), this.cloudClippyId)));
    }

    /// <summary>
    /// Reloads AccountInfo from its XML endpoint; error replies become exceptions before parsing,
    /// and a parse failure becomes an ApiException that carries the raw reply.
    /// </summary>
    private void UpdateAccountInfo() {
      string url = Account.GetConnectionString("account.info.xml.php?");
      string result = RestfulHelper.ExecutePostRequest(new Uri(url), this.GetCredentialParameters());
      this.LoginErrorHandling(result);

      try {
        object accountInfoObject = SerializationHelper.Deserialize(typeof(AccountInfo), result);
        this.accountInfo = accountInfoObject as AccountInfo;
      } catch (Exception exp) {
        throw new ApiException(exp.Message, exp, result);
      }

    }


    /// <summary>
    /// Builds a new dictionary on each call, so callers such as DeleteElement can add their own
    /// keys without changing shared state.
    /// </summary>
    private Dictionary<string, string> GetCredentialParameters() {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("username", username);
      parameters.Add("password", password);
      parameters.Add("longId", cloudClippyId);
      return parameters;
    }

    /// <summary>
    /// Turns a server reply into exceptions: null means no connection, known ERROR prefixes become
    /// LoginExceptions, and any other ERROR, or a reply that starts with neither '&lt;' (XML) nor
    /// 'SUCCESS:', becomes an ApiException. For example 'SUCCESS: 12' and '&lt;list/&gt;' pass, but
    /// 'OK' throws. The specific ERROR checks must come before the generic one, or they would never
    /// match.
    /// </summary>
    private void LoginErrorHandling(string result) {
      if (result == null) {
        throw new WebException("NoInternetConnectionException");
      } else if (result.StartsWith("ERROR: AnonymousLoginNotAllowed")) {
        throw new LoginException(LoginErrorEnum.AnonymousLoginNotAllowed);
      } else if (result.StartsWith("ERROR: WrongPassword") || result.StartsWith("ERROR: NoAuthentification")) {
        throw new LoginException(LoginErrorEnum.WrongPasswordOrEmail);
      } else if (result.StartsWith("ERROR: ")) {
        throw new ApiException(null, result);
      } else if (!result.StartsWith("<") && !result.StartsWith("SUCCESS:")) {
        throw new ApiException(null, result);
      }
    }

    /// <summary>
    /// Joins the current server URL and a resource name such as 'account.php?'; a null resource is
    /// returned as null.
    /// </summary>
    public static string GetConnectionString(string resource) {
      if (resource == null) {
        return resource;
      }

      return string.Format("{0}{1}", ServerConnection.Instance.ServerUrl, resource);
    }

    /// <summary>
    /// Asks the server for a new long ID. Only a reply that contains 'SUCCESS: ' counts, and the ID
    /// is everything after that 9-character prefix, so 'SUCCESS: abc' gives 'abc'.
    /// </summary>
    public bool RequestNewLongId() {
      // Gets the connection only when no server URL is known yet.
      if (ServerConnection.Instance.ServerUrl == null || ServerConnection.Instance.ServerUrl.Length <= 0) {
        ServerConnection.Instance.GetConnection();
      }

      String url = GetConnectionString("createnewlongid.php?");

      Dictionary<string, string> parameters = new Dictionary<string, string>();

      string result = null;

      try {
        result = RestfulHelper.ExecutePostRequest(new Uri(url), parameters);

      } catch (Exception exp) {
        throw new ApiException(exp.Message, exp, result);
      }
      // Any other reply, including null, returns false without throwing.
      if (result != null && result.Contains("SUCCESS: ")) {
        this.cloudClippyId = result.Substring(9);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Replaces notificationList with the server's XML list; an error reply throws before
    /// deserialization.
    /// </summary>
    public void UpdateNotificationList() {
      String url = GetConnectionString("notification.xml.php?");

      String result = null;

      result = RestfulHelper.ExecutePostRequest(new Uri(url), this.GetCredentialParameters());

      XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<Notification>));

      LoginErrorHandling(result);

      using (Stream istream = RestfulHelper.GenerateStreamFromString(result)) {
        try {
          this.notificationList = (ObservableCollection<Notification>)ser.Deserialize(istream);
        } catch (Exception exp) {
          throw new ApiException(exp.Message, exp, result);
        }
      }
    }

    #region Notification Handling

    /// <summary>
    /// Polls notifications and acts only on the newest one, whose element is looked up locally and
    /// reloaded once if it is unknown. PostedNewElement and DeletedElement fire only when the id
    /// differs from the last one handled and the item was not this client's own latest post or
    /// delete. The automatic-delete types fire while the notification is unread.
    /// </summary>
    public void CheckNotificationList() {
      UpdateNotificationList();
      // With no notifications the lists are still refreshed, so each poll keeps the view current.
      if (notificationList == null || notificationList.Count <= 0) {
        UpdateElementsAndNotifyView();
        return;
      }
      Notification notification = notificationList[0];
      CloudElement lastElement = GetElement(notification.PrivateId);
      // An element unknown locally causes one reload and a second lookup; the result can still be
      // null, for example for an element that was deleted.
      if (lastElement == null) {
        UpdateElementsAndNotifyView();
        lastElement = GetElement(notification.PrivateId);
      }
      notification.CloudElement = lastElement;
      
      // On the first poll the newest id is recorded, so the id check below returns early and
      // nothing old is announced.
      if (!latestNotificationReadOut) {
          this.lastNotificationId = notificationList[0].Id;
          this.latestNotificationReadOut = true;
      }
      switch (notification.Type) {
        case NotificationType.PostedNewElement:
          /**
           * It has to be checked, if the newest notification is a new one that has not been fetched before and
           * if we did not just post it. Because of the asynchronous upload of posts, it can happen to recognize
           * that there is a new notification, with the id of the just posted element. In this case the notification
           * has to be ignored and thrown away.
           **/
          if (this.lastNotificationId == null || notification.Id == this.lastNotificationId || (this.lastlyPostedElementResult != null && this.lastlyPostedElementResult.Contains(notification.PrivateId))) {
            this.lastNotificationId = notification.Id;
            return;
          }
          this.UpdateElementsAndNotifyView();
          this.lastNotificationId = notification.Id;
          this.notificationArrived(notification);          
          break;
        case NotificationType.DeletedElement:
          // Deletes match the notification Id against the delete reply, while posts match
          // PrivateId against the post reply.
          if (this.lastNotificationId == null || notification.Id == this.lastNotificationId || (this.lastlyDeletedElementResult != null && this.lastlyDeletedElementResult.Contains(notification.Id))) {
              this.lastNotificationId = notification.Id;
              return;
          }
          this.UpdateElementsAndNotifyView();
          this.lastNotificationId = notification.Id;
          this.notificationArrived(notification);          
          break;
        // Automatic deletions ignore lastNotificationId; they fire on every poll until the server
        // marks them as read (Read > 0).
        case NotificationType.AutomaticDeleteByDownloadLimit:
          if (notification.Read > 0) {
              // Notification shall not be displayed anymore
              return;
          }
          this.UpdateElementsAndNotifyView();
          this.notificationArrived(notification);          
          break;
        case NotificationType.AutomaticDeleteByTime:
          if (notification.Read > 0) {
              // Notification shall not be displayed anymore
              return;
          }
          this.UpdateElementsAndNotifyView();
          this.notificationArrived(notification);          
          break;
      }
    }

    /// <summary>
    /// Reloads both collections, tells listeners, then refreshes AccountInfo; if any step throws,
    /// the steps after it are skipped.
    /// </summary>
    private void UpdateElementsAndNotifyView() {
      this.GetTextElements();
      this.GetFileElements();
      this.collectionChanged();
      this.UpdateAccountInfo();
    }

    #endregion

    /// <summary>
    /// Replaces textElements with the server's XML list. This reply is not passed to
    /// LoginErrorHandling, so an error reply shows up as an ApiException from deserialization.
    /// </summary>
    public void GetTextElements() {
      string url = GetConnectionString("textelement.xml.php?");

      string result = RestfulHelper.ExecutePostRequest(new Uri(url), this.GetCredentialParameters());

      XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<TextElement>));

      using (Stream istream = RestfulHelper.GenerateStreamFromString(result)) {
        try {
          this.textElements = (ObservableCollection<TextElement>)ser.Deserialize(istream);
        } catch (Exception exp) {
          throw new ApiException(exp.Message, exp, result);
        }
      }
    }

    /// <summary>
    /// Works like GetTextElements for file elements; GetFilename and GetFileElement read the list
    /// it fills.
    /// </summary>
    public void GetFileElements() {
      string url = GetConnectionString("fileelement.xml.php?");

      string result = RestfulHelper.ExecutePostRequest(new Uri(url), this.GetCredentialParameters());

      XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<FileElement>));

      using (Stream istream = RestfulHelper.GenerateStreamFromString(result)) {
        try {
          this.fileElements = (ObservableCollection<FileElement>)ser.Deserialize(istream);
          
        } catch (Exception exp) {
          throw new ApiException(exp.Message, exp, result);
        }
      }
    }

    /// <summary>
    /// Runs PostText on a pool thread and returns at once; any exception is caught and passed to
    /// UploadRequestCompleted on the UI dispatcher. If there is no WPF application, no completion
    /// is reported.
    /// </summary>
    public void PostTextAsync(string text) {
      ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object e) {
        Exception exRequest = null;
        try {
          this.PostText(text);
        } catch (Exception exp) {
          exRequest = exp;
        }
        if (Application.Current != null) {
          Application.Current.Dispatcher.BeginInvoke((ThreadStart)delegate {
            if (this.UploadRequestCompleted != null) { this.UploadRequestCompleted(exRequest); }
          });
        };
      }));
    }

    /// <summary>
    /// Posts the text with the credentials. AccountInfo is refreshed before the reply is checked,
    /// and the reply is kept so CheckNotificationList can ignore the notification for this post.
    /// </summary>
    internal string PostText(string text) {
      string url = GetConnectionString("posttextelement.php?");
      
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("username", username);
      parameters.Add("password", password);
      parameters.Add("longId", cloudClippyId);
      parameters.Add("text", text);

      string result = null;

      result = RestfulHelper.ExecutePostRequest(new Uri(url), parameters);

      this.UpdateAccountInfo();
      this.LoginErrorHandling(result);

      // Stored only after the reply passes the check, so a rejected post leaves the previous reply
      // in place.
      this.lastlyPostedElementResult = result;
      return result;
    }

    /// <summary>
    /// Same pattern as PostTextAsync, wrapping PostFile.
    /// </summary>
    public void PostFileAsync(FileInfo fileInfo) {
      ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object e) {
        Exception exRequest = null;
        try {
          this.PostFile(fileInfo);
        } catch (Exception exp) {
          exRequest = exp;
        }
        if (Application.Current != null) {
          Application.Current.Dispatcher.BeginInvoke((ThreadStart)delegate {
            if (this.UploadRequestCompleted != null) { this.UploadRequestCompleted(exRequest); }
          });
        };
      }));
    }

    /// <summary>
    /// Only sets a flag; PostFile notices it after it sends the next 4096-byte chunk.
    /// </summary>
    public void AbortUpload() {
      this.isAborting = true;
    }

    /// <summary>
    /// Builds the whole multipart body in memory (credential fields, then the file part, then the
    /// closing boundary), sends it in 4 KB chunks with progress events, and returns the reply text.
    /// An abort cancels the request and throws OperationCanceledException.
    /// </summary>
    internal string PostFile(FileInfo fileToUpload) {
      // Cleared at the start so an abort meant for an earlier upload does not stop this one.
      this.isAborting = false;

      // Create form encoded parameter data
      string url = GetConnectionString("postfileelement.php?");
      var data = new Dictionary<string, string>();
      data.Add("username", username);
      data.Add("password", password);
      data.Add("longId", cloudClippyId);


      // The tick count in hex changes between calls, so each upload gets its own boundary string.
      string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

      WebRequest client = null;
      string result = null;
      Stream memStream = null;
      Stream requestStream = null;

      try {
        // Build up the post message header   
        memStream = new MemoryStream();

        data.WriteMultipartFormData(memStream, boundary);

        fileToUpload.WriteMultipartFormData(memStream, boundary, "application/octet-stream", "file");

        // The closing delimiter is the boundary with '--' on both sides, which ends the multipart
        // body.
        var boundarybytes = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "--");
        memStream.Write(boundarybytes, 0, boundarybytes.Length);

        // Rewinds the stream so the send loop reads the body from its start; Length becomes the
        // exact Content-Length.
        memStream.Seek(0, SeekOrigin.Begin);
        var totalLength = memStream.Length;
        long uploadedSoFar = 0;

        client = WebRequest.Create(url);

        var httpClient = client as HttpWebRequest;
        // Timeouts of one hour (3,600,000 ms) leave time for large files on slow links.
        httpClient.Timeout = 3600000;
        httpClient.ReadWriteTimeout = 3600000;
        // With write buffering off, HttpWebRequest needs either a ContentLength or chunked
        // sending; here the length is set and chunking is off.
        httpClient.AllowWriteStreamBuffering = false;
        httpClient.Method = "POST";
        httpClient.ProtocolVersion = new Version(1, 1);
        httpClient.SendChunked = false;
        httpClient.Credentials = System.Net.CredentialCache.DefaultCredentials;
        httpClient.CookieContainer = new CookieContainer();
        httpClient.KeepAlive = true;
        httpClient.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
        httpClient.ContentLength = totalLength;

        requestStream = httpClient.GetRequestStream();

        byte[] buffer = new byte[4096];
        int bytesRead = 0;

        // Each chunk is flushed and then reported; a 10,000-byte body, for example, gives progress
        // events at 4096, 8192 and 10000.
        while ((bytesRead = memStream.Read(buffer, 0, buffer.Length)) > 0) {
          requestStream.Write(buffer, 0, bytesRead);
          requestStream.Flush();
          uploadedSoFar += bytesRead;
          client_UploadProgressChanged(uploadedSoFar, totalLength);

          // Abort is checked after each chunk: the request is aborted, BrakeOperation gets the
          // start time and 3 seconds, then the cancellation is thrown.
          if (this.isAborting) {
            var abortStart = DateTime.Now;
            try {
              httpClient.Abort();
            } catch { }
            GeneralHelper.BrakeOperation(abortStart, TimeSpan.FromSeconds(3));
            throw new OperationCanceledException();
          }
        }

        var response = httpClient.GetResponse();

        var responseStream = response.GetResponseStream();
        using (var reader = new StreamReader(responseStream, System.Text.Encoding.UTF8)) {
          result = reader.ReadToEnd();
        }

      } finally {
        // Errors while closing are swallowed so they do not hide the upload's own exception.
        try {
          if (requestStream != null) {
            requestStream.Close();
          }
          if (memStream != null) {
            memStream.Close();
          }
        }
        catch { }
      }

      // As in PostText, AccountInfo is refreshed first, then the reply is checked and kept for
      // notification filtering.
      this.UpdateAccountInfo();
      this.LoginErrorHandling(result);

      this.lastlyPostedElementResult = result;
      return result;
    }

    /// <summary>
    /// Downloads a file element into a temp folder under local application data and returns its
    /// path. The name comes from the local fileElements list, so GetFileElements must already have
    /// loaded the element. The call blocks, checking every 500 ms until the asynchronous download
    /// ends, then rethrows any download error.
    /// </summary>
    public string DownloadFile(string id) {
      string url = Account.GetConnectionString(string.Format("fileelement.getfile.php?id={0}&username={1}&password={2}&longId={3}", id, WebUtility.UrlEncode(this.username), WebUtility.UrlEncode(this.password), this.cloudClippyId));
      string filename = this.GetFilename(id);
      string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obrotia\\CloudClippy\\Temp");
      if (!Directory.Exists(folder)) {
          Directory.CreateDirectory(folder);
      }

      // Path.GetFileName drops any directory parts of the stored name, and the check below rejects
      // any path whose parent is not exactly the temp folder.
      string temporaryFilepath = Path.Combine(folder, Path.GetFileName(filename));
      if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(temporaryFilepath)), Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase)) {
        throw new ArgumentException("Invalid filename", "id");
      }

      // Both values are reset before the start because the completion callback sets them on
      // another thread.
      this.isTransfering = true;
      this.downloadException = null;

      WebClient client = new WebClient();

      client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
      client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);

      client.DownloadFileAsync(new Uri(url), temporaryFilepath);

      // Waits for client_DownloadFileCompleted to clear the flag; a caller on the UI thread stays
      // blocked meanwhile.
      while (this.isTransfering) {
        System.Threading.Thread.Sleep(500);
      }

      if (this.downloadException != null) {
        throw this.downloadException;
      }

      this.UpdateAccountInfo();
      return temporaryFilepath;
    }

    /// <summary>
    /// Runs when the WebClient finishes; the error is stored before the flag is cleared, so
    /// DownloadFile sees it once it leaves its wait loop.
    /// </summary>
    void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e) {
      if (e.Error != null) {
        this.downloadException = e.Error;
      }
      this.isTransfering = false;
    }

    void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
      // Invokes when download progress changes.
      if (this.transferDataStatusChanged != null) {
        this.transferDataStatusChanged(this, new TransferDataStatusEventArgs(e.BytesReceived, e.TotalBytesToReceive));
      }
    }

    /// <summary>
    /// Forwards upload progress from PostFile's send loop, using the same event args as downloads.
    /// </summary>
    void client_UploadProgressChanged(long bytesUploaded, long totalBytes) {
      if (this.transferDataStatusChanged != null) {
        this.transferDataStatusChanged(this, new TransferDataStatusEventArgs(bytesUploaded, totalBytes));
      }
    }

    /// <summary>
    /// Deletes one element by id. The reply is stored before it is checked, so the delete
    /// notification is ignored even if the check then throws; only a reply that starts with SUCCESS
    /// is accepted.
    /// </summary>
    public void DeleteElement(string id) {
      string url = GetConnectionString("deleteelement.php?");
      Dictionary<string, string> parameters = this.GetCredentialParameters();
      parameters.Add("id", id);

      string result = null;

      try {
        result = RestfulHelper.ExecutePostRequest(new Uri(url), parameters);
      } catch (Exception exp) {
        throw new ApiException(exp.Message, exp, result);
      }

      this.lastlyDeletedElementResult = result;

      this.UpdateAccountInfo();
      this.LoginErrorHandling(result);
      if (!result.StartsWith("SUCCESS")) {
        throw new ApiException(null, null, result);
      }
    }

    /// <summary>
    /// Returns to the logged-out state: empty collections and no credentials or long ID.
    /// AccountInfo and the notification state stay as they are.
    /// </summary>
    public void ClearConnection() {
      this.textElements = new ObservableCollection<TextElement>();
      this.fileElements = new ObservableCollection<FileElement>();

      this.username = null;
      this.password = null;
      this.cloudClippyId = null;
    }

    /// <summary>
    /// Linear search of fileElements; returns null when the id is not loaded.
    /// </summary>
    private string GetFilename(string id) {
      foreach (FileElement tmpElement in fileElements) {
        if (tmpElement.Id == id) {
          return tmpElement.Filename;
        }
      }
      return null;
    }

    /// <summary>
    /// Fetches one text element by id with a GET and no credentials, and returns the decoded
    /// Content of the first item, or null for an empty list. A deserialization failure becomes a
    /// WebException.
    /// </summary>
    public string DownloadText(string id) {
      string url = GetConnectionString(string.Format("textelement.xml.php?id={0}", id));

      String result = RestfulHelper.ExecuteGetRequest(new Uri(url));

      XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<TextElement>));
      ObservableCollection<TextElement> deserializedCollection = null;

      using (Stream istream = RestfulHelper.GenerateStreamFromString(result)) {
        try {
          deserializedCollection = (ObservableCollection<TextElement>)ser.Deserialize(istream);
        } catch (Exception) {
          throw new WebException("Deserialization failed");
        }
      }
      this.UpdateAccountInfo();
      if (deserializedCollection != null && deserializedCollection.Count > 0) {
        return deserializedCollection[0].Content;
      } else {
        return null;
      }
    }

    /// <summary>
    /// Searches text elements first, then file elements; returns null when neither list holds the
    /// id.
    /// </summary>
    public CloudElement GetElement(string id) {
      CloudElement result = null;
      result = this.GetTextElement(id);
      if (result == null) {
        result = this.GetFileElement(id);
      }
      return result;
    }

    public TextElement GetTextElement(string id) {
      TextElement result = null;
      // The loop does not stop at a match, so with duplicate ids the last one wins.
      foreach (TextElement element in this.TextElements) {
        if (element.Id == id) {
          result = element;
        }
      }
      return result;
    }

    public FileElement GetFileElement(string id) {
      FileElement result = null;
      foreach (FileElement element in this.FileElements) {
        if (element.Id == id) {
          result = element;
        }
      }
      return result;
    }

  
  }
}
