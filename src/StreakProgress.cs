/// <summary>
/// Counts a streak: a zero value resets the count unless the target was already reached, so a
/// finished streak stays complete; other values add up.
/// </summary>
public class StreakProgress : CountProgress
{
    public StreakProgress(int targetStreak) : base(targetStreak)
    {
        
    }

    public override void RecordProgress(IAchievementProgressValue value)
    {
        if ((value as CountProgressValue).value == 0)
        {
            if (!IsCompleted())
            {
                count = 0;
            }
        }
        else
        {
            base.RecordProgress(value);
        }
    }
}
