/// <summary>
/// A pooled particle effect whose prefab is loaded under the name Explosion.
/// </summary>
public class Explosion : ParticleEffect<Explosion>
{
}
