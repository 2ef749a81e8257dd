/*
 * Lists content disposition kinds: Attachment is 0, Inline 1, NotSpecified 30 and Unknown 40.
 */
namespace valbeRix
{
    public enum ContentDisposition_enum
    {
        Attachment,
        Inline,
        NotSpecified = 30,
        Unknown = 40
    }

}
