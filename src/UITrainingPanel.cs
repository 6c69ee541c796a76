/// <summary>
/// The training room panel; its RoomEditor edits the training items.
/// </summary>
public class UITrainingPanel : UIBasePanel
{
	public static UITrainingPanel inst;

	protected override void Awake()
	{
		base.Awake();
		if (inst == null)
		{
			inst = this;
		}
	}
}
