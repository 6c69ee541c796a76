// Stand-in for the SimpleAndroidNotifications plugin (device, headless): nothing is shown; each
// notification sent gets the next id.
using System;
using UnityEngine;

namespace SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		static int s_NextId;

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, string smallIcon)
		{
			return ++s_NextId;
		}

		public static void CancelAll()
		{
		}
	}
}
