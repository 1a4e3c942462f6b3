/// <summary>
/// The duel result panel of Canvas_Online.
/// </summary>
public class UIPanelDuizhanFinish : UIPanel
{
}
