/// <summary>
/// A pooled particle effect whose prefab is loaded under the name SmokePuff.
/// </summary>
public class SmokePuff : ParticleEffect<SmokePuff>
{
}
