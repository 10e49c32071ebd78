/*
 * Adds up reported amounts toward a target, capping the shown fraction and text at the goal.
 */
using UnityEngine;

public class CountProgress : IAchievementProgress
{

    protected int count;
    protected int target = 1;

    public CountProgress(int countTarget)
    {
        target = countTarget;
    }

    public virtual void RecordProgress(IAchievementProgressValue value)
    {
        // Adds the reported amount, so one call can move several steps.
        count += (value as CountProgressValue).value;
    }

    public bool IsCompleted()
    {
        return count >= target;
    }

    public float GetProgress()
    {
        if (target == 0)
        {
            return 1;
        }
        return Mathf.Min((float)count / target, 1);
    }

    public string GetProgressText()
    {
        // Clamped for display, e.g. 7 against a target of 5 shows 5/5 while count keeps 7.
        int shownCount = count;
        if (shownCount > target)
        {
            shownCount = target;
        }
        return string.Format("{0}/{1}", shownCount, target);
    }

    public JSONObject Serialize()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        // Only count is saved; target comes from config.
        json.AddField("count", count);
        return json;
    }

    public void Deserialize(JSONObject json)
    {
        json.GetField(ref count, "count");
    }
}
