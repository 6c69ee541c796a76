/*
 * Lazily created singleton for local notifications: only cancellation calls the notification
 * library, the badge reset just logs, and registration and scheduling do nothing.
 */
using System;
using UnityEngine;
using SimpleAndroidNotifications;


public class LocalNotificationDecorator
{
	private static LocalNotificationDecorator _instance = null;
	
	public static LocalNotificationDecorator instance
	{
		get
		{
			if (_instance == null) {
				_instance = new LocalNotificationDecorator();
			}
			return _instance;
		}
	}
	
	private LocalNotificationDecorator()
	{
	}
	
	public void cancelNotifications()
	{
		NotificationManager.CancelAll();
	}
	
	public void resetAppIconBudgeNumber() 
	{
		Debug.Log("resetAppIconBudgeNumber");
	}

	public void registerNotifications()
	{
	}
	
	public void scheduleNotification(string text, DateTime date, int identifier = 1)
	{
	}
}
