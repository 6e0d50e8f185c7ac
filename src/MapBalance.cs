/// <summary>
/// Status of each map as saved, read back by LocalDataSaver.
/// </summary>
public class MapBalance
{
    static int[] Status;

    public void ReadStatusFromDB(int[] status) => Status = status;
}
