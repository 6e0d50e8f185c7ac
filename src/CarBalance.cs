/// <summary>
/// Status of each car as saved, read back by LocalDataSaver.
/// </summary>
public class CarBalance
{
    static int[] Status;

    public void ReadStatusFromDB(int[] status) => Status = status;
}
