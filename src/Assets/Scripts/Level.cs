/// <summary>
/// Serializable level record: number, name, start point index and lap limit.
/// </summary>
[System.Serializable]
public class Level
{
    public int Number;
    public string LevelName;
    public int StartPointIndex;
    public int LapMax;
}
