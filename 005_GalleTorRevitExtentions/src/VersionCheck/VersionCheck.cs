/*
 * Checks a remote product service for a newer release and builds the caption for the update
 * command. IsUpdateRequiredForCurrentBuild builds the request address from the app short name and
 * the major version. It fetches the reply through PostRequestAndGerResponseString, which uses
 * PostRequestAndGetResponse for the HTTP exchange, then deserializes the reply into AppDescription
 * and compares versions. Any failure in the check ends as a false result instead of an exception
 * reaching the caller.
 */
using Ac.Mui;
using GalleTor.Utilities.SerializationUtils;
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.VersionCheck
{
    public class VersionCheck
    {
        /// <summary>
        /// Returns the localized single-update caption. When more than one component is installed,
        /// it returns the package caption with packageName formatted into it instead.
        /// </summary>
        public static string GetUpdateFunctionName(int installedComponentsCount, string packageName)
        {
            string updateOption = Localization.GetString("commandUpdate");

            if (installedComponentsCount > 1)
            {
                updateOption = string.Format(Localization.GetString("commandUpdatePackage"), packageName);
            }

            return updateOption;
        }

        #region VersionCheck

        /// <summary>
        /// Determines whether an update is available for the current build.
        /// </summary>
        /// <param name="appShortName">The application short name.</param>
        /// <param name="updateUrl">The update URL.</param>
        /// <param name="CurrentPackage">The current package.</param>
        /// <param name="currentPackageVersionMinor">The current package version minor.</param>
        /// <param name="currentPackagePackageDefinitionVersionMajor">The current package package definition version major.</param>
        /// <param name="currentPackagePackageVersionBuild">The current package package version build.</param>
        /// <returns></returns>
        public static bool IsUpdateRequiredForCurrentBuild(string appShortName, ref string updateUrl, string CurrentPackage,
            int currentPackageVersionMinor, int currentPackagePackageDefinitionVersionMajor, int currentPackagePackageVersionBuild)
        {
            bool isUpdatevailable = false;
            try
            {
                // When the newer licensing flag is off, no request is made and the result is
                // false.
                if (GalleTor.Revit.NetworkLicense.Menu.CreateMenu.UseNewNetworkLicencingSystem)
                {
                    if (!string.IsNullOrWhiteSpace(appShortName))
                    {
                        // The short name is URL-path-encoded, and the last path segment is the
                        // text "20" followed by the major number.
                        string url =
                            $"https://api.vendor.example/v1/products/dock/{System.Web.HttpUtility.UrlPathEncode(appShortName)}/{"20" + currentPackagePackageDefinitionVersionMajor}";

                        string result = PostRequestAndGerResponseString(url);

                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            // The as cast gives null if the deserializer returns anything other
                            // than an AppDescription, which ends the check as false.
                            AppDescription desc = Serializer.DeserializeXml(result, typeof(AppDescription)) as AppDescription;

                            if (desc != null)
                            {
                                var versionString = currentPackagePackageDefinitionVersionMajor + "." +
                                            currentPackageVersionMinor + "." +
                                            currentPackagePackageVersionBuild + ".0";
                                Version installedVersion = null;
                                Version remoteVersion = null;
                                if (Version.TryParse(versionString, out installedVersion) && System.Version.TryParse(desc.Version, out remoteVersion)
                                    && installedVersion.CompareTo(remoteVersion) < 0)
                                {
                                    // updateUrl is written only when an update is found; otherwise
                                    // the caller's value is left unchanged.
                                    updateUrl = desc.InstallerUrl;
                                    isUpdatevailable = true;
                                }
                            }

                        }
                    }
                }
                else
                {
                    return isUpdatevailable;
                }
            }
            catch
            {
                // Any exception, including HTTP errors thrown by the request, is reported as no
                // update.
                return isUpdatevailable;
            }

            return isUpdatevailable;
        }



        /// <summary>
        /// Sends the request and gets the response string.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public static string PostRequestAndGerResponseString(string url)
        {
            try
            {
                // The using block disposes the response, and the reader and stream are closed once
                // the whole body has been read as text.
                using (HttpWebResponse response = (PostRequestAndGetResponse(url)))
                {
                    if (response != null)
                    {
                        Stream stream = response.GetResponseStream();

                        var reader = new StreamReader(stream);

                        var jsonResponse = reader.ReadToEnd();
                        reader.Close();
                        stream.Close();

                        return jsonResponse;
                    }
                }
            }
            catch
            {

            }

            // Reached when the response is null or anything throws, so callers get an empty string
            // instead of an exception.
            return "";
        }

      
        public static HttpWebResponse PostRequestAndGetResponse(string storeUrl)
        {
            HttpWebRequest webRequest = WebRequest.Create(storeUrl) as HttpWebRequest;
            try
            {
                // An explicit proxy is set only when the system default proxy maps the address to
                // a different one. It uses the default network credentials and does not bypass
                // local addresses. Errors during this setup are ignored.
                if (!Equals(WebRequest.DefaultWebProxy.GetProxy(new Uri(storeUrl)), new Uri(storeUrl)))
                {
                    webRequest.Proxy = new WebProxy(WebRequest.DefaultWebProxy.GetProxy(new Uri(storeUrl)), false)
                    {
                        Credentials = CredentialCache.DefaultNetworkCredentials
                    };
                }
            }
            catch
            {

            }

            webRequest.Method = "GET";
            // The request is sent as a GET. Exceptions from GetResponse, including WebException
            // for error status codes, are not caught here.
            HttpWebResponse httpReponse = webRequest.GetResponse() as HttpWebResponse;

            return httpReponse;
        }
        #endregion
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class AppDescription
    {

        /// <summary>
        /// Backing fields for the serialized properties. Version and InstallerUrl map to child
        /// elements, and AppGUID and AppName map to attributes of the root element, which is named
        /// after the class and has no namespace.
        /// </summary>
        private string versionField;

        private string installerUrlField;

        private string appGUIDField;

        private string appNameField;

        /// <remarks/>
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        /// <remarks/>
        public string InstallerUrl
        {
            get
            {
                return this.installerUrlField;
            }
            set
            {
                this.installerUrlField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AppGUID
        {
            get
            {
                return this.appGUIDField;
            }
            set
            {
                this.appGUIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AppName
        {
            get
            {
                return this.appNameField;
            }
            set
            {
                this.appNameField = value;
            }
        }
    }
}
