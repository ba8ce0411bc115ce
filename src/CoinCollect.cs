public class CoinCollect : ParticleEffect<CoinCollect>
{
}
