namespace Belranix.SceneLoader
{
    /// <summary>
    /// Streamlined configuration options.
    /// </summary>
    public enum SceneSkipType
    {
        /// <summary>
        /// Each value chooses how the loading screen moves on to the scene.
        /// </summary>
        Button,
        Instant,
        InstantComplete,
        AnyKey
    }
}
