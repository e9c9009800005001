namespace Avatar_Jetpack
{
    /// <summary>
    /// Kept by MainGame as Placer; nothing places boxes through it.
    /// </summary>
    public class BoundingBoxPlacer
    {
    }
}
