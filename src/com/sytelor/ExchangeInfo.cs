namespace com.sytelor
{
    /// <summary>
    /// A channel's tiling after PavingFactory matched it to the main tile's orientation, and the
    /// rotation that the match added.
    /// </summary>
    public class ExchangeInfo
    {
        public UnityEngine.Vector2 Tiling { get; private set; }
        public float DeltaRotation { get; private set; }

        public ExchangeInfo(float tilingX, float tilingY, float deltaRotation)
        {
            Tiling = new UnityEngine.Vector2(tilingX, tilingY);
            DeltaRotation = deltaRotation;
        }
    }
}
