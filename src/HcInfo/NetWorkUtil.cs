/*
 * Sends a JSON body by HTTP POST and reports the outcome to callBack as a flag and a text. Status
 * codes from 200 up to but not including 299 count as success and pass the response body. Any
 * other result passes the body if there is one, else the request's error, else a fixed message.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace HcInfo
{
	public static class NetWorkUtil
	{
		public static IEnumerator PostJson(string url, string bodyJsonString, Action<bool, string> callBack, int TimeOunt = 0, string basics = null)
		{
			using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
			{
				byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(bodyJsonString);
				request.uploadHandler   = new UploadHandlerRaw(bodyRaw);
				request.downloadHandler = new DownloadHandlerBuffer();
				request.SetRequestHeader("Content-Type", "application/json; charset=UTF-8");
				// A timeout of 0 or less leaves the request's own default in place.
				if (TimeOunt > 0) request.timeout = TimeOunt;
				if (!string.IsNullOrEmpty(basics))
				{
					// basics is appended after "Basic " as given, so the caller supplies the
					// already encoded credentials.
					request.SetRequestHeader ("Authorization", "Basic " + basics);
				}

				yield return request.SendWebRequest();

				if (request.responseCode < 299 && request.responseCode >= 200)
				{
					callBack.Invoke(true, request.downloadHandler.text);
				}
				else
				{
					if (!string.IsNullOrEmpty (request.downloadHandler.text))
					{
						callBack (false, request.downloadHandler.text);
					}
					else if (!string.IsNullOrEmpty (request.error))
					{
						callBack (false, request.error);
					}
					else
					{
						callBack (false, "Connection Error");
					}
				}
			}
		}
	}
}
