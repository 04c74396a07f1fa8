/*
 * Sends HTTP requests and returns the response body as a string. On any exception, the helpers
 * return a JSON-shaped error string instead of throwing: status -10 and the exception message in
 * statusstr. UploadFilesToRemoteUrl builds a whole multipart/form-data body in memory first, so it
 * can set ContentLength before it opens the request stream. PostToRemoteUrl sends the fields as a
 * form POST through WebClient, and GetFromRemoteUrl puts them in the query string.
 */
using System;

namespace _CALBEZA_Software {
	public class RemoteHttpClient {
		public static string UploadFilesToRemoteUrl(string url, string[] files, System.Collections.Specialized.NameValueCollection formFields = null) {
			// The boundary comes from the current tick count in hex, so two calls made at
			// different ticks get different boundary strings.
			string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");

			System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
			httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
			httpWebRequest.Method = "POST";
			httpWebRequest.KeepAlive = true;

			// The body is built in memory because ContentLength has to be known before
			// GetRequestStream is called.
			System.IO.Stream memStream = new System.IO.MemoryStream();

			byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
			// The closing delimiter is the part delimiter with a trailing "--" and no final CRLF.
			byte[] endBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--");

			// Each field part starts with its own delimiter, so every form field is written before
			// any file part.
			string formdataTemplate = "\r\n--" + boundary +
							"\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";
			if (formFields != null) {
				foreach (string key in formFields.Keys) {
					string formitem = string.Format(formdataTemplate, key, formFields[key]);
					byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
					memStream.Write(formitembytes, 0, formitembytes.Length);
				}
			}

			string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
						 "Content-Type: application/octet-stream\r\n\r\n";

			// Every file becomes a part under the same field name "file". Its filename header
			// carries files[i] exactly as passed, path included.
			for (int i = 0; i < files.Length; i++) {
				memStream.Write(boundarybytes, 0, boundarybytes.Length);

				// "file" must match <input type="file" name="file"> and <FORM method="post" enctype="multipart/form-data">
				// https://www.w3.org/TR/html5/forms.html#multipart-form-data
				string headerforfile = string.Format(headerTemplate, "file", files[i]);

				byte[] headerforfilebytes = System.Text.Encoding.UTF8.GetBytes(headerforfile);
				memStream.Write(headerforfilebytes, 0, headerforfilebytes.Length);

				using (var fileStream = new System.IO.FileStream(files[i], System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
					byte[] buffer = new byte[1024];

					int bytesRead = 0;
					// Copies in chunks of up to 1024 bytes until Read returns 0 at end of file.
					while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0) {
						memStream.Write(buffer, 0, bytesRead);
					}
				}
			}

			memStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
			// Set after the end boundary is written, so the length covers the whole body.
			httpWebRequest.ContentLength = memStream.Length;

			try {
				using (System.IO.Stream requestStream = httpWebRequest.GetRequestStream()) {
					// Writing left the position at the end, so it is rewound before the body is
					// read back.
					memStream.Position = 0;
					byte[] tempBuffer = new byte[memStream.Length];
					memStream.Read(tempBuffer, 0, tempBuffer.Length);
					memStream.Close();
					requestStream.Write(tempBuffer, 0, tempBuffer.Length);
				}

				using (System.Net.WebResponse webResponse = httpWebRequest.GetResponse()) {
					return (new System.IO.StreamReader(webResponse.GetResponseStream()).ReadToEnd());
				}
			}
			catch (Exception ex) {
				// JsonConvert.ToString quotes and escapes the message, so the error string stays
				// valid JSON.
				return "{\"status\":-10, \"statusstr\":" + Newtonsoft.Json.JsonConvert.ToString(ex.Message) + ", \"infostr\":\"\"}";
			}
		}

		public static string PostToRemoteUrl(string url, System.Collections.Specialized.NameValueCollection formFields = null) {
			string output = "";
			try {
				using (var webClient = new System.Net.WebClient()) {
					// UploadValues sends the fields URL-encoded as the POST body. The response
					// bytes are decoded as UTF-8.
					var response = webClient.UploadValues(url, "POST", formFields);
					output = System.Text.Encoding.UTF8.GetString(response);
				}
			} catch (Exception ex) {
				return "{\"status\":-10, \"statusstr\":" + Newtonsoft.Json.JsonConvert.ToString(ex.Message) + ", \"infostr\":\"\"}";
			}

			return output;
		}

		public static string GetFromRemoteUrl(string url, System.Collections.Specialized.NameValueCollection formFields = null) {
			// Each key and value is escaped with Uri.EscapeDataString. With null formFields, the
			// URL is requested unchanged.
			string lQueryData = "";
			if (formFields != null) {
				foreach (string key in formFields.Keys) {
					if (lQueryData.Length == 0) {
						lQueryData = "?";
					}
					if (lQueryData.Length > 0) {
						lQueryData += "&";
					}
					lQueryData += Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(formFields[key]);
				}
			}

			string lUrlGetData = url + lQueryData;

			System.Net.HttpWebRequest lGetRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(lUrlGetData);

			try {
				using (System.Net.WebResponse webResponse = lGetRequest.GetResponse()) {
					return (new System.IO.StreamReader(webResponse.GetResponseStream()).ReadToEnd());
				}
			}catch (Exception ex) {
				return "{\"status\":-10, \"statusstr\":" + Newtonsoft.Json.JsonConvert.ToString(ex.Message) + ", \"infostr\":\"\"}";
			}
		}
	}
}
