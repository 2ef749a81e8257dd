namespace valbeRix
{
    public enum AuthType
    {
        /// <summary>
        /// Plain is zero, so an unset AuthType field defaults to Plain.
        /// </summary>
        Plain,
        /// <summary>
        /// Authenticated POP.
        /// </summary>
        APOP,
        LOGIN,
        CRAM_MD5,
        DIGEST_MD5
    }

}
