// Stand-in for libraries whose namespaces the code only imports (tweening, effects, audio manager,
// touch input, asset bundles, Unity's social and networking namespaces): each namespace holds a
// placeholder, the EasyTouch class named by an alias, and AssetBundleManager.Release (no-op).
namespace DG.Tweening
{
	static class Placeholder
	{
	}
}

namespace ProEffectManager
{
	static class Placeholder
	{
	}
}

namespace DarkTonic.MasterAudio
{
	static class Placeholder
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	static class Placeholder
	{
	}
}

namespace UnityEngine.Networking
{
	static class Placeholder
	{
	}
}

namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch
	{
	}
}

namespace AssetBundles
{
	public static class AssetBundleManager
	{
		public static void Release()
		{
		}
	}
}
