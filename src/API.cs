/*
 * Keeps a device token and an install date in ES2 storage and sends JSON POST requests to one base
 * URL. The static constructor loads both values once, and a missing or unparsable install date
 * becomes DateTime.MaxValue. RegisterDevice builds a description of the device and hands it to
 * Post. SetDeviceToken stores the token it receives together with the current local time as the
 * install date.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class API
{
	const string baseUrl = "https://surveys.example/";

	public static string DeviceToken { get; private set; }
	public static DateTime InstallDate { get; private set; }

	/// <summary>
	/// If loading throws, including when the token tag is missing, the install date becomes
	/// DateTime.MaxValue, so the time elapsed since install comes out negative.
	/// </summary>
	static API()
	{
		try
		{
			DeviceToken = ES2.Load<string>("api.txt?tag=deviceToken");

			string installDateString = string.Empty;
			if (ES2.Exists("api.txt?tag=installDate"))
			{
				installDateString = ES2.Load<string>("api.txt?tag=installDate");
			}

			if (!string.IsNullOrEmpty(installDateString))
			{
				InstallDate = DateTime.Parse(installDateString);
			}
			else
			{
				InstallDate = DateTime.MaxValue;
			}
		}
		catch { InstallDate = DateTime.MaxValue; }
	}

	public static UnityWebRequestAsyncOperation RegisterDevice()
	{
		JObject expansionInfo = new JObject();
		// The "s" format with the invariant culture gives a sortable yyyy-MM-ddTHH:mm:ss timestamp
		// whatever the device locale is.
		expansionInfo.Add("UTC_DateTime", DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
		expansionInfo.Add("ApplicationName", Application.productName);

		JObject unityInfo = new JObject();
		unityInfo.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
		unityInfo.Add("DeviceModel", SystemInfo.deviceModel);
		unityInfo.Add("GraphicsDevice", SystemInfo.graphicsDeviceName);
		unityInfo.Add("OS", SystemInfo.operatingSystem);

		expansionInfo.Add("Unity_SystemInfo", unityInfo);

		return API.Post("RegisterDevice/", expansionInfo);
	}

	public static void SetDeviceToken(string token)
	{
		DeviceToken = token;
		try
		{
			ES2.Save(DeviceToken, "api.txt?tag=deviceToken");
			// The install date is written in the current culture's default format, and the static
			// constructor reads it back with DateTime.Parse on the next launch.
			ES2.Save(System.DateTime.Now.ToString(), "api.txt?tag=installDate");
		}
		catch
		{
			ES2.Delete("api.txt");
		}
	}

	public static UnityWebRequestAsyncOperation Post(string url, JToken data)
	{
		var body = data.ToString();
		// The empty form body is replaced by the raw UTF-8 JSON upload handler below, and the
		// caller reads the response from the returned operation.
		var request = UnityWebRequest.Post(baseUrl + url, string.Empty);
		var uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body));

		request.uploadHandler = uploadHandler;
		request.SetRequestHeader("Content-Type", "application/json");

		return request.SendWebRequest();
	}
}
