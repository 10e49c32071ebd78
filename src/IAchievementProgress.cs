/// <summary>
/// One achievement's progress: takes reported values, tells completion, saves to JSON.
/// </summary>
public interface IAchievementProgress
{
    void RecordProgress(IAchievementProgressValue value);
    bool IsCompleted();
    float GetProgress();
    string GetProgressText();
    JSONObject Serialize();
    void Deserialize(JSONObject json);
}
