// Stand-in for the spreadsheet plugin's copy of LitJson (namespace GSFU_LitJson): hands on to the
// LitJson package. Fields absent from the JSON (the Unity-object ones too) keep their values.
namespace GSFU_LitJson
{
	public class JsonData : LitJson.JsonData
	{
	}

	public static class JsonMapper
	{
		public static T ToObject<T>(string json)
		{
			return LitJson.JsonMapper.ToObject<T>(json);
		}
	}
}
