// Stand-in for the SimpleAndroidNotifications plugin (device, headless): scheduled notifications
// are kept in NotificationManager.Scheduled; CancelAll (and StandIn.Reset) clears them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		public class Notification
		{
			public int id;
			public TimeSpan delay;
			public string title;
			public string message;
			public Color color;
			public string icon;
		}

		public static readonly List<Notification> Scheduled = new List<Notification>();
		static int s_NextId;

		static NotificationManager()
		{
			StandIn.OnReset.Add(CancelAll);
		}

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, string smallIcon)
		{
			Scheduled.Add(new Notification { id = ++s_NextId, delay = delay, title = title, message = message, color = smallIconColor, icon = smallIcon });
			return s_NextId;
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
		}
	}
}
