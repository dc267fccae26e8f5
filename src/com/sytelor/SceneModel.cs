namespace com.sytelor
{
    /// <summary>
    /// When a scene was last opened; ClientInfo keeps the list. A struct, so a missing entry is
    /// default(SceneModel) with a null ID.
    /// </summary>
    public struct SceneModel
    {
        public string ID;

        /// <summary>
        /// The SceneType's name.
        /// </summary>
        public string Type;

        public int RecentOpenTimestamp;

        public SceneModel(SceneType type, string id, int timestamp)
        {
            ID = id;
            Type = type.ToString();
            RecentOpenTimestamp = timestamp;
        }
    }
}
