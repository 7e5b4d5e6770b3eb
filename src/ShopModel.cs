/// <summary>
/// Today's bought count of each shop row, kept in a record and back to 0 on a new local day.
/// </summary>
public class ShopModel
{
    const string RECORD = "ShopBuyDay";

    public static int GetBuyItemCountFromDay(string id)
    {
        if (RecordManager.GetStringRecord(RECORD, "day" + id, "0") != System.DateTime.Now.ToString("d"))
        {
            return 0;
        }
        return RecordManager.GetIntRecord(RECORD, id, 0);
    }

    public static void SetBuyItemCountFromDay(string id, int num)
    {
        int count = GetBuyItemCountFromDay(id) + num;
        RecordManager.SaveRecord(RECORD, "day" + id, System.DateTime.Now.ToString("d"));
        RecordManager.SaveRecord(RECORD, id, count);
    }
}
