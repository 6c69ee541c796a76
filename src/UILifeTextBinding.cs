/// <summary>
/// Formats the life label as current over maximum, for example 3/5.
/// </summary>
public class UILifeTextBinding : UIPlayerDataText
{

    protected override void RefreshLabel(float value)
    {
        text = string.Format("{0}/{1}", value, GameSave.inst.maxNumLife);
    }
}
