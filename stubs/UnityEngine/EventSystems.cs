// Stand-in for Unity's UnityEngine.EventSystems (headless): the base of UI components and the
// pointer event data that UI handlers receive (no event system dispatches them here).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 delta { get; set; }
	}
}
