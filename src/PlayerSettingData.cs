namespace PlayerSetting.Exp
{
	/// <summary>
	/// The player's key/value store under its older name; forwards to Exp.PlayerData.
	/// </summary>
	public static class PlayerData
	{
		public static float Get(string key)
		{
			return global::Exp.PlayerData.Get(key);
		}

		public static int GetInt(string key)
		{
			return global::Exp.PlayerData.GetInt(key);
		}

		public static void Set(string key, float value)
		{
			global::Exp.PlayerData.Set(key, value);
		}
	}
}
