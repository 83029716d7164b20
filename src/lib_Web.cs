/*
 * Fetches web pages over HTTP GET or POST with a cookie store kept per instance, and pulls URL
 * parameters and tag attributes out of HTML text. It also finds the latest release version on a
 * project page and starts the system's Internet options tools through rundll32. The FetchUrl
 * overloads fill in defaults and all end in one method that builds the request, sends any POST
 * data and reads the response as text. GetLatestVersion scans links with FetchUrl and
 * Html_GetTagAttribut, and CheckForUpdate compares its result with the running program's version.
 * Two static debug paths can replace the network read with a file or copy each response into one.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

namespace FileSearch
{
   class lib_Web
   {
            /// <summary>
            /// Sent as the User-Agent header of every request from every instance.
            /// </summary>
            public static            string                          // web properties
                                     gsUserAgent = "Mozilla/5.0 (Windows; U; Windows NT)";

            public enum                              // CSV Web parameters
                   geMethod { Get, Post };

            /// <summary>
            /// Bit values for the mask passed to ClearMyTracks, combinable with OR; FullReset is
            /// DeleteAll plus AddOns (255 + 4096 = 4351).
            /// </summary>
            public enum geClearMyTracksItem
            {
               History                = 1,
               Cookies                = 2,
               TemporaryInternetFiles = 8,
               FormData               = 16,
               Passwords              = 32,
               DeleteAll              = 255,
               AddOns                 = 4096,
               FullReset              = 4351
            };


        /// <summary>
        /// Shared by all requests of one instance, so cookies set by one response are sent with the
        /// next request; separate instances keep separate sessions.
        /// </summary>
        private CookieContainer  gccSession   = new CookieContainer();
        /// <summary>
        /// When set, every response text is also written to this file, overwriting it each time.
        /// </summary>
        private static string    gsDebugFileToSave = null;    // for test & debug purpose only. Normally always NULL
        /// <summary>
        /// When set, FetchUrl skips the network and returns this file's content whatever the URL.
        /// </summary>
        private static string    gsDebugFileToLoad = null;    // for test & debug purpose only. Normally always NULL


      public          lib_Web()
                      {
                      }


      /// <summary>
      /// The overloads pass null for any encoding or referer they don't take. A null encoding means
      /// detection when reading and the system default encoding for POST bodies.
      /// </summary>
      public string FetchUrl( string sUrl )
                    {
                       return FetchUrl( sUrl,
                                        geMethod.Get,  // Default method
                                        null,          // Default encoding+Auto detect...
                                        null           // No previous Url..
                                        );
                    }


      public string FetchUrl( string       sUrl,
                              geMethod     eMethod )
                    {
                       return FetchUrl( sUrl,
                                        eMethod,
                                        null,          // Default encoding+Auto detect...
                                        null           // No previous Url..
                                        );
                    }


      public string FetchUrl( string       sUrl,
                              geMethod     eMethod,
                              string       sReferer )
                    {
                       return FetchUrl( sUrl,
                                        eMethod,
                                        null,          // Encoding
                                        sReferer
                                        );
                    }


      public string FetchUrl( string       sUrl, 
                              geMethod     eMethod,
                              Encoding     eDatasFormat )
                    {
                       return FetchUrl( sUrl,
                                        eMethod,
                                        eDatasFormat,  // Charset
                                        null           // No previous Url..
                                        );
                    }


      /// <summary>
      /// Builds one HttpWebRequest, sends it and returns the whole response body as a string.
      /// Errors from GetRequestStream or GetResponse are not caught here and reach the caller. The
      /// response, its stream and the reader are closed in finally blocks even when reading fails.
      /// </summary>
      public string FetchUrl( string  sUrl,          // Full URL
                              geMethod  eMethod,     // get/post
                              Encoding  eDatasFormat,// Charset
                              string  sReferer )     // Web page where URL at from!
                    {
                       if (gsDebugFileToLoad != null)
                           return DebugFileLoad();


                    string sPostedArgs = String.Empty; 
                    
                    int  nPostedArgsIndex;

                       // Convert URL post method args sent through ?arg1=val to the request body
                       if (eMethod == geMethod.Post)
                       if ((nPostedArgsIndex = sUrl.IndexOf('?')) > -1)
                       {
                          sPostedArgs = sUrl.Substring(nPostedArgsIndex+1);
                          sUrl        = sUrl.Substring(0, nPostedArgsIndex);
                       }


                       // WebRequest.Create picks the request type from the URL scheme, and the
                       // cast throws for a scheme that does not yield an HttpWebRequest, such as
                       // file.
                       HttpWebRequest wRequestObj = (HttpWebRequest) WebRequest.Create(sUrl);

                       if (eMethod == geMethod.Post)
                           wRequestObj.Method = "POST";

                       wRequestObj.UserAgent      = gsUserAgent;
                       wRequestObj.CookieContainer= gccSession;
                       wRequestObj.Referer        = sReferer;

                       // Sends the logged-on user's default credentials to the proxy when one is
                       // configured.
                       if (wRequestObj.Proxy != null)
                           wRequestObj.Proxy.Credentials = CredentialCache.DefaultCredentials;

                       if (eMethod == geMethod.Post)
                       {
                       byte[] lbBytes;
                       Stream stmRequest;

                          // The body is encoded with the given charset, or the system default when
                          // none is given. ContentLength takes the byte count, not the character
                          // count, and is set before the request stream is opened.
                          if (eDatasFormat == null)
                              lbBytes = Encoding.Default.GetBytes(sPostedArgs);
                          else
                              lbBytes = eDatasFormat.GetBytes(sPostedArgs);

                          wRequestObj.ContentType = "application/x-www-form-urlencoded";
                          wRequestObj.ContentLength = lbBytes.Length;
                          stmRequest = wRequestObj.GetRequestStream();

                          try
                          {
                              stmRequest.Write(lbBytes, 0, lbBytes.Length);
                          }
                          finally
                          {
                              stmRequest.Close();
                          }
                       }

                    string sResultBuffer = String.Empty;
                    WebResponse wResponseObj = wRequestObj.GetResponse();

                    try
                    {
                       Stream stmReceiveStream = wResponseObj.GetResponseStream();

                       try
                       {
                          // Pipes the stream to a higher level stream reader with the required encoding format.
                          StreamReader srReadStream;

                          // Without an encoding the reader decodes as UTF-8 unless a byte order
                          // mark says otherwise; the charset the server declares is not consulted.
                          if (eDatasFormat == null) 
                              srReadStream = new StreamReader(stmReceiveStream);
                          else 
                              srReadStream = new StreamReader(stmReceiveStream, eDatasFormat);

                          try
                          {
                              sResultBuffer = srReadStream.ReadToEnd();
                          }
                          finally
                          {
                              srReadStream.Close();
                          }

                       }
                       finally
                       {
                           stmReceiveStream.Close();
                       }
                    }
                    finally
                    {
                        wResponseObj.Close();
                    }

                       // The debug copy is written only after the response has been fully read and
                       // closed.
                       if (gsDebugFileToSave != null)
                           DebugFileWrite( sResultBuffer, eDatasFormat );

                       return sResultBuffer;
                    }


         /// <summary>
         /// Overwrites the debug save file with the text, using the caller's encoding or, when none
         /// is given, StreamWriter's default UTF-8.
         /// </summary>
         private static void DebugFileWrite( string sDatas, Encoding eDatasFormat )
         {
         StreamWriter srWriteStream;

            if (eDatasFormat == null)
                srWriteStream = new StreamWriter(gsDebugFileToSave);
            else
                srWriteStream = new StreamWriter(gsDebugFileToSave, false, eDatasFormat);

            if (srWriteStream != null)
               try
               {
                   srWriteStream.Write(sDatas);
               }
               finally
               {
                   srWriteStream.Close();
               }
         }


         /// <summary>
         /// Reads the whole debug load file with StreamReader's default UTF-8 and byte-order-mark
         /// detection; FetchUrl returns this same text for every URL.
         /// </summary>
         private static string DebugFileLoad()
         {
         string     OutputWebBuffer=null;
         StreamReader srReadStream = new StreamReader(gsDebugFileToLoad);

            if (srReadStream != null)
               try
               {
                   OutputWebBuffer = srReadStream.ReadToEnd();
               }
               finally
               {
                   srReadStream.Close();
               }

            return OutputWebBuffer;  // allow nul
         }


      // Html Handling Functions...
            public static string Html_GetUrlParameter( string sUrl, string sParameterName )
                   { // Expected format = "http://..index.php?abc=def&ghi=34"; if ("ghi" request) ret=34
                       // Returns the value of the first name=value pair whose name, lowered,
                       // equals sParameterName, so the name must be passed in lower case. The
                       // value keeps its case and any URL escapes. A URL without ? is treated as a
                       // bare argument list, and a name that is not found gives null.
                       int    nParmsIndex;
                       
                       nParmsIndex = sUrl.IndexOf('?');

                       string sUrlArgs;
                       
                       if (nParmsIndex < 0)
                           sUrlArgs = sUrl;
                       else
                           sUrlArgs = sUrl.Substring(nParmsIndex+1);   // <=> aka file?att1=val&arg2=val

                       
                   char[] cDelimiter = new char[] {'&'};

                       string[] lsArgs = sUrlArgs.Split(cDelimiter);

                       foreach(string sArguments in lsArgs)
                       { // we'v a &'d array of args=val, look for "what we're looking for"
                           nParmsIndex = sArguments.IndexOf('=');

                           if ((nParmsIndex != -1)&&(sArguments.Substring(0, nParmsIndex).ToLower() == sParameterName))
                               return (sArguments.Substring(nParmsIndex+1));  // the substr starting AFTER "=" symbol (+1) Until end
                       }

                       // Not found
                       return null;
                   }


      /// <summary>
      /// Finds the attribute in the lowered tag but cuts the value from sHtmlTag at the same
      /// positions, so the value keeps its original case; both strings must line up character for
      /// character. For the lowered tag &lt;a href="x" id=z, the quoted href runs from past its
      /// quote to the next quote, giving x. The unquoted id runs to the next space or the tag's
      /// end, giving z. An attribute that is not found gives null.
      /// </summary>
      public static string Html_GetTagAttribut( string sHtmlTag, string sLowHtmlTag,
                                                string sLowAttributeName )
             {
             int nParmsIndex = sLowHtmlTag.IndexOf(" " + sLowAttributeName + "=");// need " " to skip tag name..

             if ( nParmsIndex == -1 )
             return null;

             // Skips the space, the name and the equals sign, landing on the value's first
             // character, which is the quote when there is one.
             nParmsIndex += sLowAttributeName.Length + 2;
             char cStringType = sLowHtmlTag.Substring(nParmsIndex)[0];  // substr func is 0-based...
             int nStringFinIndex;

             if (cStringType == '"' || cStringType == '\'') // Finding delimiters
                 nStringFinIndex = sLowHtmlTag.IndexOf(cStringType, nParmsIndex+1);
             else
             {
                 nStringFinIndex = sLowHtmlTag.IndexOf(' ', nParmsIndex);
                 // Steps back one so the +1 in the final Substring starts at the value's first
                 // character instead of skipping it.
                 nParmsIndex--;   // No quote to skip
             }

             if (nStringFinIndex == -1)   // Value runs until the end of the tag
                 nStringFinIndex = sLowHtmlTag.Length;

             return sHtmlTag.Substring(nParmsIndex+1, nStringFinIndex-nParmsIndex-1);
             }


      /// <summary>
      /// Fetches the project page, scans each &lt;a tag up to its &gt;, and returns the version
      /// from the first href that starts with the project's files URL and ends with /download. A
      /// href of .../files/app/1.2/app-v1.2.zip/download leaves app/1.2/app-v1.2.zip, then
      /// app-v1.2.zip after the last slash. Dropping four characters gives app-v1.2, and the text
      /// after -v gives 1.2. With no matching link the result is null.
      /// </summary>
      public string GetLatestVersion( string sProjectName )
                    {
                    string sProjectUrl  = "http://sourceforge.net/projects/" + sProjectName + "/";
                    string sFilesUrl    = (sProjectUrl + "files/").ToLower();
                    string sDownloadEnd = "/download";
                    // The page is lowered once, so the lowered sFilesUrl matches directly and the
                    // returned version is in lower case.
                    string sLowPage     = FetchUrl( sProjectUrl ).ToLower();
                    int    nIndex       = sLowPage.IndexOf("<a ");

                       while (nIndex > -1)
                       {
                       int nTagEnd = sLowPage.IndexOf('>', nIndex);

                          if (nTagEnd == -1)
                              break;

                       string sTag  = sLowPage.Substring(nIndex, nTagEnd - nIndex);
                       // The same lowered tag is passed as both original and lowered text, since
                       // case no longer matters here.
                       string sHref = Html_GetTagAttribut( sTag, sTag, "href" );

                          if ((sHref != null) && sHref.StartsWith(sFilesUrl) && sHref.EndsWith(sDownloadEnd))
                          { // Link to the latest release file
                          string sVersion = sHref.Substring(sFilesUrl.Length, sHref.Length - sFilesUrl.Length - sDownloadEnd.Length);

                             nIndex = sVersion.LastIndexOf('/');
                             if (nIndex > -1)
                                 sVersion = sVersion.Substring(nIndex+1);

                             nIndex = sVersion.LastIndexOf('.');
                             // Whenever the name contains a dot, the last four characters are cut,
                             // which removes a dot plus a three-letter extension such as .zip.
                             if (nIndex > -1)
                                 sVersion = sVersion.Substring(0, sVersion.Length - 4);   // Remove file extension

                             nIndex = sVersion.LastIndexOf("-v");
                             if (nIndex > -1)
                                 sVersion = sVersion.Substring(nIndex+2);

                             return sVersion;
                          }

                          // Searching resumes after the current tag's end, so the same tag is not
                          // scanned twice.
                          nIndex = sLowPage.IndexOf("<a ", nTagEnd);
                       }

                       return null;
                    }


      /// <summary>
      /// Both strings go through the Version constructor, which throws on text that is not two to
      /// four dot-separated numbers, such as 1.2b.
      /// </summary>
      public bool CheckForUpdate( string sProjectName )
                  {
                  string sLatestVersion = GetLatestVersion( sProjectName );

                     // Compares the numbers part by part, so "1.10" is newer than "1.9". A null
                     // latest version gives false.
                     return (sLatestVersion != null && new Version(Application.ProductVersion) < new Version(sLatestVersion));
                  }


      public static Process ConnectionDialog()
                    {
                       // Starts rundll32 to open the Internet options connection dialog and
                       // returns the started process without waiting for it.
                       return Process.Start("rundll32.exe", "inetcpl.cpl,LaunchConnectionDialog");
                    }


      /// <summary>
      /// Passes the mask to rundll32 as a decimal argument, e.g. History | Cookies gives 3. The
      /// window starts minimized and the process is returned without waiting for it.
      /// </summary>
      public static Process ClearMyTracks( int nWhatToCleanMask )
                    { // See geClearMyTracksItem for mask values
                    ProcessStartInfo psiStartInfo = new ProcessStartInfo("rundll32.exe",
                                                                         "InetCpl.cpl,ClearMyTracksByProcess " + nWhatToCleanMask.ToString());

                       psiStartInfo.WindowStyle = ProcessWindowStyle.Minimized;

                       return Process.Start(psiStartInfo);
                    }


      } // end of class
} // end of namespace
