/*
 * Holds one hoop's settings as public fields with defaults, plus a set of challenge properties
 * attached to the hoop as triggers.
 */
using System.Collections.Generic;

public class AbstractHoop
{
    public string type = "static";
    public float height = 0.0f;
    public float angle = 0.0f;
    public float width = 0.8f;
    public float speed = 1.0f;
    public float distance = 9.0f;
    public float bound = 2.0f;
    public float startPosition = -1000.0f;
    public string startDirection = "random";
    public bool fromRight = false;
    private HashSet<ChallengeVolatileProperty> triggers;

    /// <summary>
    /// The set is created on first use, and adding a property that is already present leaves the
    /// set unchanged.
    /// </summary>
    public void AddTrigger(ChallengeVolatileProperty property)
    {
        if (triggers == null)
        {
            triggers = new HashSet<ChallengeVolatileProperty>();
        }
        triggers.Add(property);
    }

    /// <summary>
    /// Yields nothing when no trigger was ever added; otherwise yields each stored property once,
    /// in no defined order.
    /// </summary>
    public IEnumerable<ChallengeVolatileProperty> GetTriggers()
    {
        if (triggers == null)
        {
            yield break;
        }
        foreach (var property in triggers)
        {
            yield return property;
        }
    }
}
