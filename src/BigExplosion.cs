public class BigExplosion : ParticleEffect<BigExplosion>
{
}
