namespace VelvoNia.Helpers
{
    /// <summary>
    /// String-valued enumeration: ToString gives the backend column name for each ID type, and the
    /// integer is not stored.
    /// </summary>
    public sealed class SocialTypes
    {
		/// <summary>
		/// None is null, so calling ToString on it throws.
		/// </summary>
		public const SocialTypes None = null;
        readonly string name;
        SocialTypes(int value, string name)
        {
            this.name = name;
        }
        public static readonly SocialTypes Parse = new SocialTypes(1, "player_id");
        public static readonly SocialTypes Facebook = new SocialTypes(2, "fb_id");
        public static readonly SocialTypes GameCenter = new SocialTypes(4, "gc_id");
        public static readonly SocialTypes GooglePlay = new SocialTypes(5, "gp_id");
        
        public override string ToString()
        {
            return name;
        }
    }
}
