using System.Collections.Generic;

/// <summary>
/// Storage: the owned items and the current hero's attribute upgrades.
/// </summary>
public class BagWindow : UIWindowBase
{
    public static Dictionary<string, int> items = new Dictionary<string, int>();

    public override void OnOpen()
    {
        throw new System.NotImplementedException("issue D");
    }
}
