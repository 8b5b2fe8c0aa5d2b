/*
 * Checks a remote storage service for a newer release, asks the user to confirm, downloads an
 * installer into the executable's folder and launches it. upgradeIfRequired drives the sequence:
 * getVersion fetches the latest version and sets lastErrorCode, the two versions are compared as
 * packed numbers, then SetNotice fetches the release notice and downloadFile saves the installer.
 * lastVersion, lastErrorCode and noticeText are shared state filled by these network calls and
 * read back through the getters afterwards. Network, parse and file failures surface as error
 * dialogs and empty results rather than exceptions.
 */
using Agent.Dialogs;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Agent
{
  public class LiveUpdater
  {
    /// <summary>
    /// Stays empty until SetNotice decodes a notice successfully; a failed fetch leaves the
    /// previous text in place.
    /// </summary>
    private string noticeText = "";
    public string versionString = Assembly.GetExecutingAssembly().GetName().Version.ToString();
    private string queryUri = "https://api.pens.example/common/storage/{0}/{1}";
    private string downloadUri = "https://api.pens.example/common/storage/PenManager_Setup.exe";
    private string appKey = "YOUR_APP_KEY";
    /// <summary>
    /// Holds the server's errorcode field as text; both getVersion and SetNotice overwrite it.
    /// </summary>
    public string lastErrorCode = "";
    private string lastVersion = "";

    /// <summary>
    /// silence only suppresses the checking toast; the confirmation prompt and any error dialogs
    /// still appear. Returns true only when the installer process was started.
    /// </summary>
    public bool upgradeIfRequired(bool silence)
    {
        if (silence)
        {
            lastVersion = getVersion();
        }
        else
        {
            using (ToastMessage toastMessage = new ToastMessage(Str.DLG_UpdateCheck, -1, true))
                lastVersion = getVersion();
        }

        long curversionLong = 0, lastVersionLong = 0;

        // A newer version is considered only when the server answered with errorcode "0" and a
        // non-empty version; a failed download leaves both checks failing.
        if ((lastErrorCode == "0") && (lastVersion != ""))
        {
            curversionLong = getVersionAsLong(versionString);
            lastVersionLong = getVersionAsLong(lastVersion);
            if (lastVersionLong > curversionLong)
            {
            if (DialogResult.OK == MainFrm.GetInstance().MessageBoxShow(Str.DLG_IsUpdate, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk))
            {
                    SetNotice(lastVersion);
                    // The notice is fetched before the download, and a notice failure does not
                    // stop the download.
                    string localFile = downloadFile(string.Format(downloadUri));
                    try
                    {
                        if ("" != localFile)
                        {
                            // Returning here leaves the installer to run; an exception from
                            // starting it falls to the catch and shows the error dialog instead.
                            System.Diagnostics.Process.Start(localFile);
                            return true;
                        }
                        else
                            MainFrm.GetInstance().MessageBoxShow(Str.DLG_UpdateError, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    }
                    catch (Exception)
                    {
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_UpdateError, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    }
                }
            }
        }
        return false;
    }

    public string GetLastVersion()
    {
        return lastVersion;
    }

    public string GetNotice()
    {
        return noticeText;
    }

    private long getVersionAsLong(string versionString)
    {
        string[] vers = versionString.Split('.');
        string getASLongVersion = "";

        if (3 == vers.Length)
            getASLongVersion = string.Format("{0:00}{1:00}{2:000}000", int.Parse(vers[0]), int.Parse(vers[1]), int.Parse(vers[2]));
        else if (4 == vers.Length)
            getASLongVersion = string.Format("{0:00}{1:00}{2:000}{3:000}", int.Parse(vers[0]), int.Parse(vers[1]), int.Parse(vers[2]), int.Parse(vers[3]));
        return long.Parse(getASLongVersion);
    }

    /// <summary>
    /// A failed HTTP request returns an empty string silently without touching lastErrorCode,
    /// whereas bad JSON or a missing field goes to the outer catch, which shows the error dialog.
    /// </summary>
    private string getVersion()
    {
      try
      {
            string uri = string.Format(queryUri, "PenManager", "version");
            string exepath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

            using (WebClient wc = new WebClient())
            {
                wc.Headers.Add("appkey", appKey);
                string stringJson = "";
            try
            {
                stringJson = wc.DownloadString(uri);
            }
            catch (Exception)
            {
                return "";
            }

            JObject dynObj = JObject.Parse(stringJson);
            lastErrorCode = dynObj.GetValue("errorcode").ToString();
            var version = dynObj.GetValue("version");
            string getNumberString = version.ToString();
            return getNumberString;
        }
        }
      catch
      {
        MainFrm.GetInstance().MessageBoxShow(Str.DLG_UpdateError, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
        return "";
      }
    }

    private void SetNotice(string version)
    {
      try
      {
            string uri = string.Format(queryUri, "PenManager", "notice");
            string exepath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

            using (WebClient wc = new WebClient())
            {
                wc.Headers.Add("appkey", appKey);
                string stringJson = "";
            try
            {
                stringJson = wc.DownloadString(uri);
            }
            catch (Exception)
            {
                return;
            }

            JObject dynObj = JObject.Parse(stringJson);
            lastErrorCode = dynObj.GetValue("errorcode").ToString();
            var getNotice = dynObj.GetValue("notice");

            string getJsonString = getNotice.ToString();
            // The notice arrives as Base64-encoded UTF-8 text.
            byte[] getBytes = Convert.FromBase64String(getJsonString);
            noticeText = UTF8Encoding.UTF8.GetString(getBytes);
        }
        }
      catch
      {
            MainFrm.GetInstance().MessageBoxShow(Str.DLG_UpdateError, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
      }
        return;
    }


    /// <summary>
    /// Overwrites any existing installer of the same name in the executable's folder; the toast
    /// stays up while the blocking download runs. A malformed URL throws in the Uri constructor and
    /// ends in the error dialog with an empty result.
    /// </summary>
    private string downloadFile(string fileUrl)
    {
      try
      {
        using (ToastMessage toastMessage = new ToastMessage(Str.DLG_UpdateDownloading, -1, true))
        {
                string filepath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                string localFile = "";
                using (var wc = new System.Net.WebClient())
                {
                    wc.Headers.Add("appkey", appKey);
                    Uri uri = new Uri(fileUrl);
                    localFile = filepath + string.Format(@"\PenManager_Setup.exe", versionString);
                    wc.DownloadFile(fileUrl, localFile);
                    return localFile;
                }
            }
        }
        catch
        {
        MainFrm.GetInstance().MessageBoxShow(Str.DLG_UpdateError, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
        return "";
      }
    }
  }
}
