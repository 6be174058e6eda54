namespace Altetia.Data.VO
{
    /// <summary>
    /// This vo is used for language elements in the UI.
    /// </summary>
    public class LangVO : KAbstractDataVO
    {
        /// <summary>
        /// Does not opt into serialization, so Serialization stays null for this type.
        /// </summary>
        public const string DEFAULT_FONT_KEY        = "Default";

        public string       Key;
        public string       Value;
        public string       FontKey;
        public float        FontScale;

        public LangVO()
        {
        }
    }
}
