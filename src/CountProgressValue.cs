/// <summary>
/// Achievement progress value that carries one plain integer count.
/// </summary>
public class CountProgressValue : IAchievementProgressValue
{
    public int value;

    public CountProgressValue(int value)
    {
        this.value = value;
    }
}
